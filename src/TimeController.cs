/*
 * Keeps the in-game clock. A coroutine tagged "time" adds one hour every HourInSeconds seconds
 * while the game is playing. At fixed hours it changes the background, the music and the camera
 * vignette, and it starts a new day at 24. DayTime, reached from NextDay, Reset and SetTime,
 * passes the day on to the current survival zone or asks the map to check for an empty zone.
 * SetTime and Reset restart the coroutine, so the hour's wait starts over.
 */
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;

public class TimeController : MonoBehaviour {
    public const int kOneDay = 24;
    /// <summary>
    /// Hours on a 0–23 clock: daylight until 11, dusk at 14, night at 16 and deep night at 20.
    /// </summary>
    private const int AM7 = 0;
    private const int Deepnight = 20;
    private const int NightHour = 16;
    private const int Dusk = 14;
    private const int Sunset = 11;

    /// <summary>
    /// Vignette darkness for each phase, rising from day to deep night.
    /// </summary>
    private const int m_DayVignette = 35;
    private const int m_SunsetVignette = 45;
    private const int m_DuskVignette = 55;
    private const int m_NightVignette = 65;
    private const int m_DeepNightVignette = 75;

    public int HourInSeconds = 10;
    public bool dayTime;
    public int currentTime;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt day;
    private string savePath;
    private string savePath_day;
    private Colorful.FastVignette vignette;

    public void Save () {
    }

    private void Load () {
    }

    private void Awake () {
        vignette = Camera.main.GetComponent<Colorful.FastVignette>();
    }

    /// <summary>
    /// Begin only sets dayTime for hours below NightHour, without DayTime's side effects.
    /// </summary>
    private void Start () {
        Timing.RunCoroutine(_StartTime(), "time");
        day = 1;
        Begin();
    }

    public void Reset () {
        ResetLoop();
        currentTime = 0;
        day = 1;
        GameController.instance.hud.clock.ShowDay(false);
        DayTime();
        GameController.instance.hud.clock.Reset(0);
    }

    private void Begin () {
		if (currentTime >= 0 && currentTime < NightHour) {
			dayTime = true;
		} else {
			NightTime();
		}
    }

    public void SetNightTime () {
        currentTime = NightHour;
        NightTime();
    }

    /// <summary>
    /// At hour 24, NextDay adds a day and resets to 0, so the check after the chain doesn't add a
    /// second day. When the game is not playing, the loop yields once per frame.
    /// </summary>
    private IEnumerator<float> _StartTime () {
        while (true) {
            if (GameController.instance.Playing) {
                yield return Timing.WaitForSeconds(HourInSeconds);

                currentTime++;
                GameController.instance.hud.clock.Rotate();
                if (currentTime == NightHour) { // 11pm
                    NightTime();
                } else if (currentTime >= kOneDay) {
                    NextDay(true);
                } else if (currentTime == Sunset) {
                    SunSet();
                } else if (currentTime == Dusk) {
                    Dusks();
                } else if (currentTime == Deepnight) {
                    DeepNight();
                }

                if (currentTime >= kOneDay) {
                    AddDay();
                    currentTime = 0;
                }
            }
            yield return 0;
        }
    }

    public void ResetLoop () {
        Timing.KillCoroutines("time");
        Timing.RunCoroutine(_StartTime(), "time");
    }

    /// <summary>
    /// Applies the phase for the hour directly: 17 gives night, 21 gives night with deep-night
    /// darkness, and 24 or more starts a new day. Hours below 11 go through DayTime, which also
    /// calls the survival zone's Day.
    /// </summary>
    public void SetTime (int currentTime, int day) {
        this.currentTime = currentTime;
        this.day = day;
        GameController.instance.hud.clock.Reset(currentTime);
        GameController.instance.hud.clock.DayText(day);

        if (currentTime < Sunset) {
            DayTime();
        } else if (currentTime >= kOneDay) {
            NextDay(true);
        } else if (currentTime >= Deepnight) {
            NightTime();
            DeepNight();
        } else if (currentTime >= NightHour) {
            NightTime();
        }  else if (currentTime >= Dusk) {
            Dusks();
        } else if (currentTime >= Sunset) {
            SunSet();
        }

        ResetLoop();
    }

    private void DeepNight () {
        vignette.Darkness = m_DeepNightVignette;
    }

    private void SunSet () {
        GameController.instance.background.SunSet();
        vignette.Darkness = m_SunsetVignette;
    }

    private void Dusks () {
        GameController.instance.background.Dusk();
        vignette.Darkness = m_DuskVignette;
    }

    private void NightTime () {
        GameController.instance.background.Night();
        dayTime = false;
		// Music is left unchanged inside arena maps.
		if(!GameController.instance.map.InArena()){
            GameController.instance.sound.PlayNightMusic();
        }
        vignette.Darkness = m_NightVignette;
    }

    public void CheckNightTime (bool indoor) {
    }

    private void DayTime () {
        dayTime = true;
        GameController.instance.background.Day();
		
		if(!GameController.instance.map.InArena()){
            GameController.instance.sound.PlayDayMusic();
        }

        // In a survival zone, Day takes care of the rewards and the monster list; anywhere else
        // the map checks for an empty zone.
        if (GameController.instance.map.myCurrentZone != -1 && GameController.instance.map.CurrentZone.zoneAsset.survival) {
            ((SurvivalZoneController)GameController.instance.map.CurrentZone).Day((int)day);
            GameController.instance.hud.clock.DayText(day);
        } else {
            GameController.instance.map.CheckEmptyZone();
        }
        vignette.Darkness = m_DayVignette;
    }

    private void AddDay () {
        day++;
    }

    /// <summary>
    /// At hour 0 the day restarts without the count going up.
    /// </summary>
    public void NextDay (bool exhausted = false) {
        if (currentTime > 0) {
            AddDay();
        }
        currentTime = 0;
        DayTime();
    }
}
