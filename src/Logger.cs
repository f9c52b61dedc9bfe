/*
 * Static helper that writes a message string to standard output through Console.
 */
using System;
using UnityEngine;

public class Logger : MonoBehaviour {

    public static void Log(String msg) {
        Console.WriteLine(msg);
    }
}
