/*
 * Provides a static IGame accessor whose getter always returns null.
 */
using Hive.DSA;
using UnityEngine;
using Hive;
using Hive.Json;
using Hive.JpnCert;

public class Game
{
    public static IGame Instance { get { return null; } }
}
