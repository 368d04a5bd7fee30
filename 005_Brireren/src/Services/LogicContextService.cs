/*
 * Keeps a reference count for each scope tag, so nested Initialize/Release pairs for the same tag
 * share one logical scope. All counter reads and writes happen under one lock. ContextCreated and
 * ContextReleased are raised after the lock is released, and only when the count goes from 0 to 1
 * or drops back to zero. Tags are dictionary keys, so their Equals and GetHashCode decide which
 * calls refer to the same scope.
 */
using System;
using System.Collections.Generic;
using Catel;
using Catel.Logging;

namespace Brireren.Services
{
    public class LogicContextService : ILogicContextService
    {
        #region Constructors
        private static readonly ILog Log = LogManager.GetLogger(typeof(LogicContextService));
        #endregion

        #region Methods

        #region Initializing / releasing
        public void Initialize(object tag)
        {
            Argument.IsNotNull(nameof(tag), tag);

            int counter = 0;

            lock (_lockObject)
            {
                if (!_counters.TryGetValue(tag, out counter))
                {
                    counter = 0;
                }

                // Important: counter must always be incremented even if it's positive already
                counter++;

                _counters[tag] = counter;
            }

            // The counter is a local copy taken under the lock. For example, Initialize,
            // Initialize, Release, Release raises ContextCreated once after the first call and
            // ContextReleased once after the last.
            if (counter == 1)
            {
                ContextCreated?.Invoke(this, new LogicContextEventArgs(tag));
            }
        }

        public bool IsInContext(object tag)
        {
            Argument.IsNotNull(nameof(tag), tag);

            lock (_lockObject)
            {
                if (!_counters.TryGetValue(tag, out var counter))
                {
                    return false;
                }

                // A stored count of zero or less counts as released. It is removed here, so later
                // lookups take the missing-tag path.
                if (counter > 0)
                {
                    return true;
                }

                Log.Warning($"Detected existing Logical Scope '{tag}', which has been released");

                _counters.Remove(tag);

                return false;
            }
        }

        /// <summary>
        /// Releases the specified group with the specified tag. If the group is not initialized or doesn't
        /// exist, this method returns silently
        /// </summary>
        /// <param name="tag">The tag of the group.</param>
        public void Release(object tag)
        {
            Argument.IsNotNull(nameof(tag), tag);

            int counter = 0;

            lock (_lockObject)
            {
                if (!_counters.TryGetValue(tag, out counter))
                {
                    return;
                }

                counter--;

                // The scope is still nested, so the lower count is stored and no event is raised.
                if (counter > 0)
                {
                    _counters[tag] = counter;

                    return;
                }

                // A count below zero is reset to zero, so the entry is still removed and
                // ContextReleased still fires.
                if (counter < 0)
                {
                    Log.Warning($"Detected attempt to release Logical Scope '{tag}', which has been already released");

                    counter = 0;
                }

                _counters.Remove(tag);
            }

            if (counter == 0)
            {
                ContextReleased?.Invoke(this, new LogicContextEventArgs(tag));
            }
        }
        #endregion

        #region Events
        public event EventHandler<LogicContextEventArgs>? ContextCreated;
        public event EventHandler<LogicContextEventArgs>? ContextReleased;
        #endregion

        #region Fields
        private readonly object _lockObject = new object();

        /// <summary>
        /// Maps each tag to its nesting depth. A tag that is absent is not in context.
        /// </summary>
        private readonly Dictionary<object, int> _counters = new Dictionary<object, int>();
        #endregion
        #endregion
    }
}
