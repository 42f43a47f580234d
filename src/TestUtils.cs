/*
 * Logs the milliseconds since the type was first used and since the previous call, for quick
 * timing checks.
 */
using UnityEngine;
using System;

public class TestUtils {
	private static DateTime firstCall = DateTime.UtcNow;
	private static DateTime previousCall = DateTime.UtcNow;
	public static void printTimeFromLastCall(string info) {
		double milliSecondsNow = DateTime.UtcNow.Subtract(firstCall).TotalMilliseconds;
		double milliSecondsFromLast = DateTime.UtcNow.Subtract(previousCall).TotalMilliseconds;
		Debug.Log("TIMER: " + info + ": from last call: " + milliSecondsFromLast + ", total time: " + milliSecondsNow);
		previousCall = DateTime.UtcNow;
	}
}
