/*
 * Keeps a JSON document stored under a file name, with a dirty flag that controls saving, and
 * typed helpers that read and write values at JSON paths. Load replaces the data with a new
 * object, empties it if either load callback fires, marks it clean and calls OnLoaded. Save writes
 * only after a Load, and only when the data is dirty or the save is forced, calling OnSaving
 * first. Each Cached*Property struct reads its path once into a cache, falling back to its
 * default, and when set to a different value it writes the JSON, marks the owner dirty and updates
 * the cache.
 */
using System;
using Hive;
using Hive.Json;
using UnityEngine;

public class UserData
{
    protected readonly string _filename;

    bool _loaded;
    protected bool _dirty;

    protected JsonObject _data = new JsonObject();
    public JsonObject Data { get { return _data; } }

    /// <summary>
    /// Only null is rejected, with a NullReferenceException; an empty file name is accepted.
    /// </summary>
    public UserData(string filename)
    {
        if(filename == null) {
            throw new NullReferenceException("Filename must be not null!");
        }
        _filename = filename;
    }

    public void SetDirty()
    {
        _dirty = true;
    }

    public void Load()
    {
        // _loaded stays false until the new data is in place, so if LoadJson throws, later Save
        // calls do nothing.
        _loaded = false;

        JsonObject data = new JsonObject();

        // Both callbacks empty the object, so a load that runs either of them leaves empty data
        // and not part of the file's contents.
        Storage.LoadJson(_filename, data, (e) =>
            {
                data.Clear(); //reset the state of json object
            },
            (e) =>
            {
                data.Clear(); //reset the state of json object
            });

        // The field is replaced, not merged, so any reference to the old Data object still points
        // to the old content.
        _data = data;
        _loaded = true;
        _dirty = false;
        OnLoaded();
    }

    public void Save(bool force = false)
    {
        // Before the first Load nothing is written, even when force is true, so the empty starting
        // object is never saved over the file.
        if(!_loaded) {
            return;
        }

        if(_dirty || force) {
            OnSaving();
            Storage.SaveJson(_filename, _data);
        }
        // The dirty flag is cleared even when nothing was written.
        _dirty = false;
    }

    /// <summary>
    /// Only the file is removed; _data and the flags are kept, so a later dirty Save writes the
    /// file again.
    /// </summary>
    public void Delete()
    {
        Storage.Delete(_filename);
    }

    protected virtual void OnLoaded()
    {
    }

    protected virtual void OnSaving()
    {
    }

    /// <summary>
    /// These helpers are structs, so each one must be kept in a field and used through it; a copy
    /// has its own cache and does not see values set through the original.
    /// </summary>
    [Serializable]
    protected struct CachedDateTimeProperty
    {
        [SerializeField]
        private string _path;
        [SerializeField]
        private DateTime _defaultValue;
        /// <summary>
        /// Not marked for Unity serialization, so a deserialized copy starts empty and reads the
        /// JSON again.
        /// </summary>
        private DateTime? _cache;

        public CachedDateTimeProperty(string path, DateTime defaultValue)
        {
            _defaultValue = defaultValue;
            _path = path;
            _cache = null;
        }

        public DateTime GetValue(UserData obj, DateTimeKind kind = DateTimeKind.Utc)
        {
            if(_cache == null) {
                // Stores UTC ticks as an Int64. A missing path gives the default converted to UTC,
                // and stored ticks are always read back as UTC.
                _cache = new DateTime(obj.Data.OptInt64FromPath(_path, _defaultValue.ToUniversalTime().Ticks), DateTimeKind.Utc);
            }
            // Only DateTimeKind.Local converts the result; any other kind, including Unspecified,
            // returns the UTC value.
            return kind == DateTimeKind.Local ? _cache.Value.ToLocalTime() : _cache.Value;
        }

        public bool SetValue(UserData obj, DateTime value)
        {
            // Compares in UTC, so a local and a UTC DateTime for the same moment count as equal,
            // and no write happens and the owner is not marked dirty.
            if(value.ToUniversalTime() == GetValue(obj)) {
                return false;
            }
            value = value.ToUniversalTime();
            obj.Data.SetInt64ToPath(_path, value.Ticks);
            obj.SetDirty();
            _cache = value;
            return true;
        }
    }

    [Serializable]
    protected struct CachedBooleanProperty
    {
        [SerializeField]
        private string _path;
        [SerializeField]
        private bool _defaultValue;
        private bool? _cache;

        public CachedBooleanProperty(string path, bool defaultValue)
        {
            _defaultValue = defaultValue;
            _path = path;
            _cache = null;
        }

        /// <summary>
        /// The cache is filled on the first read and is not refreshed by a later Load of the owner.
        /// </summary>
        public bool GetValue(UserData obj)
        {
            if(_cache == null) {
                _cache = obj.Data.OptBooleanFromPath(_path, _defaultValue);
            }
            return _cache.Value;
        }

        public bool SetValue(UserData obj, bool value)
        {
            // When the value is unchanged, false is returned and neither the JSON nor the dirty
            // flag changes.
            if(value == GetValue(obj)) {
                return false;
            }
            obj.Data.SetBooleanToPath(_path, value);
            obj.SetDirty();
            _cache = value;
            return true;
        }
    }

    [Serializable]
    protected struct CachedInt32Property
    {
        [SerializeField]
        private string _path;
        [SerializeField]
        private int _defaultValue;
        private int? _cache;

        public CachedInt32Property(string path, int defaultValue)
        {
            _defaultValue = defaultValue;
            _path = path;
            _cache = null;
        }

        public int GetValue(UserData obj)
        {
            if(_cache == null) {
                _cache = obj.Data.OptInt32FromPath(_path, _defaultValue);
            }
            return _cache.Value;
        }

        public bool SetValue(UserData obj, int value)
        {
            // For example, with default 0 and a missing path, GetValue caches 0, so SetValue(0)
            // returns false and the path is still not written to the JSON.
            if(value == GetValue(obj)) {
                return false;
            }
            obj.Data.SetInt32ToPath(_path, value);
            obj.SetDirty();
            _cache = value;
            return true;
        }
    }

    [Serializable]
    protected struct CachedInt64Property
    {
        [SerializeField]
        private string _path;
        [SerializeField]
        private long _defaultValue;
        private long? _cache;

        public CachedInt64Property(string path, long defaultValue)
        {
            _defaultValue = defaultValue;
            _path = path;
            _cache = null;
        }

        public long GetValue(UserData obj)
        {
            if(_cache == null) {
                _cache = obj.Data.OptInt64FromPath(_path, _defaultValue);
            }
            return _cache.Value;
        }

        public bool SetValue(UserData obj, long value)
        {
            if(value == GetValue(obj)) {
                return false;
            }
            obj.Data.SetInt64ToPath(_path, value);
            obj.SetDirty();
            _cache = value;
            return true;
        }
    }

    [Serializable]
    protected struct CachedUInt32Property
    {
        [SerializeField]
        private string _path;
        [SerializeField]
        private uint _defaultValue;
        private uint? _cache;

        public CachedUInt32Property(string path, uint defaultValue)
        {
            _defaultValue = defaultValue;
            _path = path;
            _cache = null;
        }

        public uint GetValue(UserData obj)
        {
            if(_cache == null) {
                _cache = obj.Data.OptUInt32FromPath(_path, _defaultValue);
            }
            return _cache.Value;
        }

        public bool SetValue(UserData obj, uint value)
        {
            // As with the other helpers, the comparison goes through GetValue, so the first
            // SetValue also fills the cache from the JSON.
            if(value == GetValue(obj)) {
                return false;
            }
            obj.Data.SetUInt32ToPath(_path, value);
            obj.SetDirty();
            _cache = value;
            return true;
        }
    }

    [Serializable]
    protected struct CachedUInt64Property
    {
        [SerializeField]
        private string _path;
        [SerializeField]
        private ulong _defaultValue;
        private ulong? _cache;

        public CachedUInt64Property(string path, ulong defaultValue)
        {
            _defaultValue = defaultValue;
            _path = path;
            _cache = null;
        }

        public ulong GetValue(UserData obj)
        {
            if(_cache == null) {
                _cache = obj.Data.OptUInt64FromPath(_path, _defaultValue);
            }
            return _cache.Value;
        }

        public bool SetValue(UserData obj, ulong value)
        {
            if(value == GetValue(obj)) {
                return false;
            }
            obj.Data.SetUInt64ToPath(_path, value);
            obj.SetDirty();
            _cache = value;
            return true;
        }
    }

    [Serializable]
    protected struct CachedSingleProperty
    {
        [SerializeField]
        private string _path;
        [SerializeField]
        private float _defaultValue;
        float? _cache;

        public CachedSingleProperty(string path, float defaultValue)
        {
            _defaultValue = defaultValue;
            _path = path;
            _cache = null;
        }

        public float GetValue(UserData obj)
        {
            if(_cache == null) {
                _cache = obj.Data.OptSingleFromPath(_path, _defaultValue);
            }
            return _cache.Value;
        }

        public bool SetValue(UserData obj, float value)
        {
            // Float comparison is exact; NaN never equals itself, so setting NaN always writes and
            // marks the owner dirty.
            if(value == GetValue(obj)) {
                return false;
            }
            obj.Data.SetSingleToPath(_path, value);
            obj.SetDirty();
            _cache = value;
            return true;
        }
    }

    [Serializable]
    protected struct CachedDoubleProperty
    {
        [SerializeField]
        private string _path;
        [SerializeField]
        private double _defaultValue;
        double? _cache;

        public CachedDoubleProperty(string path, double defaultValue)
        {
            _defaultValue = defaultValue;
            _path = path;
            _cache = null;
        }

        public double GetValue(UserData obj)
        {
            if(_cache == null) {
                _cache = obj.Data.OptDoubleFromPath(_path, _defaultValue);
            }
            return _cache.Value;
        }

        public bool SetValue(UserData obj, double value)
        {
            // Same as the float helper: exact comparison, so NaN always counts as a change.
            if(value == GetValue(obj)) {
                return false;
            }
            obj.Data.SetDoubleToPath(_path, value);
            obj.SetDirty();
            _cache = value;
            return true;
        }
    }

    [Serializable]
    protected struct CachedStringProperty
    {
        [SerializeField]
        private string _path;
        [SerializeField]
        private string _defaultValue;
        /// <summary>
        /// A null cache means the path has not been read. When OptStringFromPath returns null, the
        /// lookup is repeated on every GetValue.
        /// </summary>
        private string _cache;

        public CachedStringProperty(string path, string defaultValue)
        {
            _defaultValue = defaultValue;
            _path = path;
            _cache = null;
        }

        public string GetValue(UserData obj)
        {
            if(_cache == null) {
                _cache = obj.Data.OptStringFromPath(_path, _defaultValue);
            }
            return _cache;
        }

        public bool SetValue(UserData obj, string value)
        {
            // Strings are compared by value; setting null when the read value is also null returns
            // false and writes nothing.
            if(value == GetValue(obj)) {
                return false;
            }
            obj.Data.SetStringToPath(_path, value);
            obj.SetDirty();
            _cache = value;
            return true;
        }
    }
}
