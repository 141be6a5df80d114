/*
 * Holds a static IPlayerData slot that starts as null; it is a public field, so any code may
 * assign it.
 */
using Hive.DSA;
using Hive.Json;
using UnityEngine;


public class PlayerData
{
    public static IPlayerData Instance = null;
}
