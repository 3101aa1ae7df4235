// Stand-in for Photon PUN classic's PhotonView (PUN is not available here): ownership and RPCs, which
// run in-process by PUN's target rules since nobody else is ever in the room.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    /// <summary>0 for a view that was not network-instantiated (pooled and scene objects).</summary>
    public int viewID;
    /// <summary>Actor number of the owner; 0 means the room (the master client) owns it.</summary>
    public int ownerId;

    /// <summary>The data given to PhotonNetwork.Instantiate; null for other views.</summary>
    public object[] instantiationData { get { return PhotonNetwork.InstantiationData(viewID); } }

    /// <summary>The owning player, or null for a room-owned view.</summary>
    public PhotonPlayer owner { get { return PhotonNetwork.Player(ownerId); } }

    /// <summary>Owned by the local player, or room-owned while the local player is master.</summary>
    public bool isMine { get { return owner != null ? owner.isLocal : PhotonNetwork.isMasterClient; } }

    public void TransferOwnership(PhotonPlayer newOwner) { ownerId = newOwner == null ? 0 : newOwner.ID; }

    /// <summary>All (and AllBuffered) run here now; MasterClient runs here when the local player is
    /// master; Others (and OthersBuffered) reach nobody, since no one else is in the room.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.connected) { Debug.LogError("RPC " + methodName + ": not connected and not in offline mode."); return; }
        if (target == PhotonTargets.All || target == PhotonTargets.AllBuffered
            || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient))
            Execute(methodName, parameters);
    }

    /// <summary>Runs here only when the target is the local player.</summary>
    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (!PhotonNetwork.connected) { Debug.LogError("RPC " + methodName + ": not connected and not in offline mode."); return; }
        if (targetPlayer == null) { Debug.LogError("RPC " + methodName + ": no target player."); return; }
        if (targetPlayer.isLocal) Execute(methodName, parameters);
    }

    /// <summary>Calls the [PunRPC] method of that name whose parameters take the arguments, once on each
    /// MonoBehaviour of this GameObject that has one (any visibility, most derived first).</summary>
    void Execute(string methodName, object[] args)
    {
        if (args == null) args = new object[0];
        bool found = false;
        foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
        {
            MethodInfo m = Find(mb.GetType(), methodName, args);
            if (m == null) continue;
            found = true;
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
        }
        if (!found) Debug.LogError("PhotonView " + viewID + " on " + name + " has no [PunRPC] method " + methodName + " taking " + args.Length + " argument(s).");
    }

    static MethodInfo Find(Type type, string methodName, object[] args)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(flags))
                if (m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && Takes(m.GetParameters(), args)) return m;
        return null;
    }

    static bool Takes(ParameterInfo[] ps, object[] args)
    {
        if (ps.Length != args.Length) return false;
        for (int i = 0; i < ps.Length; i++)
        {
            Type p = ps[i].ParameterType;
            if (args[i] == null ? p.IsValueType : !p.IsInstanceOfType(args[i])) return false;
        }
        return true;
    }
}
