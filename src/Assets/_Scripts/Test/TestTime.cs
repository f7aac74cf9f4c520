/*
 * Provides a button that prints the whole-day difference between two fixed dates using DateDiff.
 */
using UnityEngine;
using System;
using SYVORIX.UIFrame;
using RalbeVex.Public;

public class TestTime : MonoBehaviour
{
	void Start ()
	{
	}

	void Update ()
	{
	}

	void OnGUI ()
	{
		if (GUILayout.Button ("ShowTime"))
		{
            DateTime a = new DateTime(2015,8,22);
            DateTime b = new DateTime(2015, 10, 22);

            // The later date is passed as dateStart, so the printed count is negative.
            print(DateDiff(b, a));
		}
	}

	static int DateDiff (DateTime dateStart, DateTime dateEnd)
	{
		// Formatting to a short date string and parsing it back drops the time of day, so Subtract
		// counts whole calendar days (end minus start).
		DateTime start = Convert.ToDateTime (dateStart.ToShortDateString ());
		DateTime end = Convert.ToDateTime (dateEnd.ToShortDateString ());
		return end.Subtract (start).Days;
	}
}
