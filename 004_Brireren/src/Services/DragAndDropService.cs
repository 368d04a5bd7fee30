/*
 * Hands out integer keys for objects passed through drag and drop. It stores only weak references,
 * so a stored object can still be collected. Keys count up from 1 and are never reused, so storing
 * the same object twice gives two keys.
 */
using System.Collections.Generic;
using Catel;
using Catel.Logging;
using Catel.Reflection;

namespace Brireren.Services
{
    using System;

    public class DragAndDropService : IDragAndDropService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DragAndDropService));

        private readonly Dictionary<int, WeakReference> _storedObjects = new Dictionary<int, WeakReference>();

        private int _counter = 1;

        public int SetData(object value)
        {
            Argument.IsNotNull(() => value);

            var key = _counter++;

            Log.Debug("Storing object of type '{0}' in drag and drop service using key '{1}'", value.GetType().GetSafeFullName(true), key);

            _storedObjects[key] = new WeakReference(value);

            return key;
        }

        public object GetData(int key)
        {
            if (!_storedObjects.ContainsKey(key))
            {
                Log.Warning("Key '{0}' not found", key);
                return null;
            }

            var weakReference = _storedObjects[key];
            // An unknown key and a collected object both give null, each with a logged warning.
            if (!weakReference.IsAlive)
            {
                Log.Warning("Object with key '{0}' was found, but object is no longer alive", key);
                return null;
            }

            return weakReference.Target;
        }
    }
}
