// Stand-in for the InAudio sound plugin (InAudio, InAudio.Music, InAudioNode, InMusicNode/InMusicGroup,
// InPlayer, InAudioLeanTween.LeanTweenType). No sound is played; the music groups keep their
// playing/muted state and the last played node and folder volume are recorded.
using System.Collections.Generic;
using UnityEngine;

public class InAudio : MonoBehaviour
{
    /// <summary>The node most recently given to Play.</summary>
    public static InAudioNode LastPlayed;

    public static InPlayer Play(GameObject gameObject, InAudioNode audioNode)
    {
        LastPlayed = audioNode;
        return null;
    }

    public static void SetVolumeForAudioFolder(InAudioNode folderNode, float volume)
    {
        if (folderNode != null) folderNode.Volume = volume;
    }

    public static class Music
    {
        public static void Play(InMusicGroup musicGroup) { if (musicGroup != null) musicGroup.playing = true; }
        public static void Stop(InMusicGroup musicGroup) { if (musicGroup != null) musicGroup.playing = false; }
        public static void Mute(InMusicGroup musicGroup, bool mute) { if (musicGroup != null) musicGroup.muted = mute; }
        public static bool IsMuted(InMusicGroup musicGroup) { return musicGroup != null && musicGroup.muted; }
        public static bool IsPlaying(InMusicGroup musicGroup) { return musicGroup != null && musicGroup.playing; }

        public static void PlayWithFadeIn(InMusicGroup musicGroup, float duration, InAudioLeanTween.LeanTweenType tweenType = InAudioLeanTween.LeanTweenType.easeInOutQuad)
        { Play(musicGroup); }
        public static void PlayWithFadeIn(InMusicGroup musicGroup, float targetVolume, float duration, InAudioLeanTween.LeanTweenType tweenType = InAudioLeanTween.LeanTweenType.easeInOutQuad)
        { Play(musicGroup); }
        /// <summary>Stops at once (no fade is simulated).</summary>
        public static void FadeAndStop(InMusicGroup musicGroup, float duration, InAudioLeanTween.LeanTweenType tweenType = InAudioLeanTween.LeanTweenType.easeInOutQuad)
        { Stop(musicGroup); }
        public static void FadeAndStop(InMusicGroup musicGroup, float targetVolume, float duration, InAudioLeanTween.LeanTweenType tweenType = InAudioLeanTween.LeanTweenType.easeInOutQuad)
        { Stop(musicGroup); }
    }
}

public class InAudioNode : MonoBehaviour
{
    private ChildList children = new ChildList();

    /// <summary>Child nodes; an index out of range answers null instead of throwing.</summary>
    public ChildList _getChildren { get { return children; } }

    /// <summary>Last volume set through InAudio.SetVolumeForAudioFolder.</summary>
    public float Volume { get; set; } = 1f;

    public class ChildList : List<InAudioNode>
    {
        public new InAudioNode this[int index]
        {
            get { return index >= 0 && index < Count ? base[index] : null; }
            set { base[index] = value; }
        }
    }
}

public class InMusicNode : MonoBehaviour
{
    internal bool playing, muted;
}

public class InMusicGroup : InMusicNode { }

public class InPlayer : MonoBehaviour { }

public class InAudioLeanTween
{
    public enum LeanTweenType { notUsed, linear, easeInQuad, easeOutQuad, easeInOutQuad }
}
