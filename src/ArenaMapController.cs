/*
 * Runs an arena wave once a player enters its trigger: the trigger is disabled, the enemy list is
 * built, and two coroutines start, tagged with the instance id. On the master client one spawns a
 * regular enemy every 2 to 5 seconds at a random spawn point. The other counts seconds and, after
 * bossTime (180), stops the spawn loop, announces the boss locally and to other clients by RPC,
 * waits 5 seconds and spawns one boss. Non-master clients only idle in 5-second waits. Reset
 * re-enables the trigger and kills both coroutines by tag.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

public class ArenaMapController : Zone
{
    public Transform[] spawnPoints;

    private IEnumerator<float> gameLoop;

    private int bossTime = 180;

    private bool started;

    private Collider2D _collider;

    protected override void Setup()
    {
        _collider = GetComponent<Collider2D>();
    }

    public override void Reset()
    {
        base.Reset();
        _collider.enabled = true;
        // The tag matches the instance-id string used in StartArena, so only this arena's
        // coroutines stop.
        Timing.KillCoroutines(GetInstanceID().ToString());
    }

    public void StartArena()
    {
        started = true;
        // Disabling the trigger together with started keeps further entries from restarting the
        // arena.
        _collider.enabled = false;
        GenerateEnemyList();
        gameLoop = Timing.RunCoroutine(_ArenaLoop(), GetInstanceID().ToString());
        Timing.RunCoroutine(_BossWait(), GetInstanceID().ToString());
    }

    IEnumerator<float> _ArenaLoop()
    {
        while (true)
        {
            // Mastership is checked on each pass, so a client that becomes master starts spawning;
            // in _BossWait it counts from its own timer.
            if (PhotonNetwork.isMasterClient)
            {
                yield return Timing.WaitForSeconds(UnityEngine.Random.Range(2, 6));
                SpawnUnits();
            }
            else
            {
                yield return Timing.WaitForSeconds(5);
            }
        }
    }

    IEnumerator<float> _BossWait()
    {
        int timer = 0;
        while (true)
        {
            if (PhotonNetwork.isMasterClient)
            {
                yield return Timing.WaitForSeconds(1);
                timer++;
                if (timer >= bossTime)
                {
                    // Stops regular spawning before the boss announcement.
                    Timing.KillCoroutines(gameLoop);
                    GameController.instance.hud.message.Show(Definitions.kImminentBoss, true);
                    // In offline mode there are no other clients, so the RPC is skipped.
                    if (!PhotonNetwork.offlineMode)
                        photonView.RPC("RpcShowBossMessage", PhotonTargets.Others);
                    yield return Timing.WaitForSeconds(5);
                    SpawnBoss();
                    break;
                }
            }
            else
            {
                yield return Timing.WaitForSeconds(5);
            }
        }
    }

    public override void StartedReset()
    {
        started = false;
    }

    [PunRPC]
    void RpcShowBossMessage()
    {
        GameController.instance.hud.message.Show(Definitions.kImminentBoss, true);
    }

    void SpawnUnits()
    {
        // Uses the spawn point's localPosition, so spawn coordinates are relative to that point's
        // parent.
        Vector3 spawn = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)].localPosition;
        AddEnemy(spawn.x, spawn.y, null);
    }

    void SpawnBoss()
    {
        Vector3 spawn = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)].localPosition;
        AddEnemy(spawn.x, spawn.y, enemyList.boss[UnityEngine.Random.Range(0, enemyList.boss.Length)]);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Reacts only to the player layer, and only while the arena has not started.
        if (col.gameObject.layer == Definitions.kPlayerLayer && !started)
        {
            StartArena();
        }
    }
}
