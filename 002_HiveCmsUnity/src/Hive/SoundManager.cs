/*
 * Holds mute flags for music and sound effects on a shared instance that is created on first
 * access; the flags are plain properties that nothing here reads or saves.
 */
using UnityEngine;
using Hive.DSA;
using Hive.Json;


namespace Hive
{
    public class SoundManager
    {


        static SoundManager _instance = null;
        public static SoundManager Instance { get { return _instance ?? (_instance = new SoundManager()); } }

        public SoundManager()
        {

        }

        public bool MuteMusic { get; set; }
        public bool MuteSfx { get; set; }

    }
}
