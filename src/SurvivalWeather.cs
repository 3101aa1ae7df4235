/*
 * Hides every weather effect on Awake and shows town snow only while the local clock's month is
 * December; ShowWeather(true) turns on one random effect without hiding others, and false hides
 * them all.
 */
using System;
using UnityEngine;

public class SurvivalWeather : MonoBehaviour 
{
	public GameObject[] weather;
	public GameObject townSnow;
	
	private void Awake () {
		for (int i = 0; i < weather.Length; i ++) {
			weather[i].SetActive(false);
		}
		Town();
	}
	
	public void Town () {
		if (DateTime.Now.Month == 12) {
			townSnow.SetActive(true);
		} else {
			townSnow.SetActive(false);
		}
	}
	
	public void OutOfTown () {
		townSnow.SetActive(false);
	}
	
	public void ShowWeather (bool show) {
		if (show == false) {
			for (int i = 0; i < weather.Length; i ++) {
				weather[i].SetActive(false);
			}
		} else {
			weather[UnityEngine.Random.Range(0, weather.Length)].SetActive(true);
		}
	}
}
