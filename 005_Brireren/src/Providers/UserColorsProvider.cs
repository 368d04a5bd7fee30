/*
 * Wraps a plain dictionary from a user value key to its UserColor and raises UserColorChanged when
 * colors are added, replaced, removed, or cleared, so displays can recolor. Add and the
 * indexer setter both write through and notify. Add skips both the write and the event when the
 * color is unchanged, while the setter always notifies. In event arguments, null stands for no
 * entry, either before or after the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Catel.Logging;
using Brireren.Coloring;

namespace Brireren.Providers;

/// <summary>
/// Service that keeps track of the mapping between user authorization value and the designated color.
/// </summary>
public class UserColorsProvider
    : IUserColorsProvider
{
    #region Fields
    private static readonly ILog Log = LogManager.GetLogger(typeof(UserColorsProvider));

    /// <summary>
    /// Uses the default string comparer, so keys are matched ordinally and case-sensitively.
    /// </summary>
    private readonly IDictionary<string, UserColor> _innerDictionary = new Dictionary<string, UserColor>();
    #endregion

    /// <summary>
    /// Occurs when a user color changed.
    /// </summary>
    public event EventHandler<UserColorChangedEventArgs>? UserColorChanged;

    #region IUserColorsProvider Members

    /// <summary>
    /// Adds an element with the provided key and value to the System.Collections.Generic.IDictionary`2.
    /// </summary>
    /// <param name="key">The object to use as the key of the element to add.</param>
    /// <param name="value">The object to use as the value of the element to add.</param>
    /// <exception cref="T:System.ArgumentException">An element with the same key already exists in the System.Collections.Generic.IDictionary`2.</exception>
    /// <exception cref="T:System.NotSupportedException">The System.Collections.Generic.IDictionary`2 is read-only.</exception>
    public void Add(string key, UserColor value)
    {
        // If the key exists with an equal color, the call returns without replacing the stored
        // UserColor or raising an event. For example, with "admin" stored as red, adding red does
        // nothing, while adding blue replaces the entry and reports red to blue.
        if (_innerDictionary.TryGetValue(key, out var originalUserColor))
        {
            if (originalUserColor.Color.Equals(value.Color))
            {
                // Same color, no need to update
                return;
            }
        }

        // Indexer assignment overwrites an existing key, so a duplicate key does not throw.
        _innerDictionary[key] = value;

        // originalUserColor is null when the key was new, so the event reports a null old color.
        RaiseUserColorChanged(key, originalUserColor?.Color, value.Color);
    }

    /// <summary>
    /// Gets a collection containing the keys of the <see cref="T:System.Collections.Generic.IDictionary`2" />.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.Generic.ICollection`1" /> containing the keys of the object that implements
    /// <see
    /// cref="T:System.Collections.Generic.IDictionary`2" />.
    /// </returns>
    public ICollection<string> Keys => _innerDictionary.Keys;

    /// <summary>
    /// Gets a collection containing the values in the <see cref="T:System.Collections.Generic.IDictionary`2" />.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.Generic.ICollection`1" /> containing the values in the object that implements
    /// <see
    /// cref="T:System.Collections.Generic.IDictionary`2" />.
    /// </returns>
    public ICollection<UserColor> Values => _innerDictionary.Values;
    #endregion

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.</returns>
    public IEnumerator<KeyValuePair<string, UserColor>> GetEnumerator()
    {
        // Enumerates the live dictionary, so changing the provider during enumeration throws, as
        // with any Dictionary.
        return _innerDictionary.GetEnumerator();
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.</returns>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// Adds an item to the <see cref="T:System.Collections.Generic.ICollection`1" />.
    /// </summary>
    /// <param name="item">The object to add to the <see cref="T:System.Collections.Generic.ICollection`1" />.</param>
    /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only.</exception>
    public void Add(KeyValuePair<string, UserColor> item)
    {
        // Goes through Add, so the same unchanged-color skip and the same notification apply.
        Add(item.Key, item.Value);
    }

    /// <summary>
    /// Removes all items from the <see cref="T:System.Collections.Generic.ICollection`1" />.
    /// </summary>
    /// <exception cref="T:System.NotSupportedException">The <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only.</exception>
    public void Clear()
    {
        Log.Debug("Clearing user colors cache");

        // Takes a snapshot before clearing, so one event per former entry can still be raised
        // afterwards. Handlers run when the dictionary is already empty.
        var customColors = _innerDictionary.Values.ToList();

        _innerDictionary.Clear();

        foreach (var customColor in customColors)
        {
            // The event names each entry by its UserColor's own Value rather than by its
            // dictionary key, and reports a null new color.
            RaiseUserColorChanged(customColor.Value, customColor.Color, null);
        }
    }

    public bool Contains(KeyValuePair<string, UserColor> item)
    {
        // Matches on both the key and the value, using UserColor's equality.
        return _innerDictionary.Contains(item);
    }

    public void CopyTo(KeyValuePair<string, UserColor>[] array, int arrayIndex)
    {
        _innerDictionary.CopyTo(array, arrayIndex);
    }

    public bool Remove(KeyValuePair<string, UserColor> item)
    {
        // Removal matches on the key alone. The old color in the event comes from the passed item,
        // not from the stored entry.
        if (_innerDictionary.Remove(item.Key))
        {
            RaiseUserColorChanged(item.Key, item.Value.Color, null);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Gets the number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1" />.
    /// </summary>
    /// <returns>
    /// The number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1" />.
    /// </returns>
    public int Count => _innerDictionary.Count;

    /// <summary>
    /// Gets a value indicating whether the <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only.
    /// </summary>
    /// <returns>
    /// true if the <see cref="T:System.Collections.Generic.ICollection`1" /> is read-only; otherwise, false.
    /// </returns>
    public bool IsReadOnly => _innerDictionary.IsReadOnly;

    /// <summary>
    /// Determines whether the <see cref="T:System.Collections.Generic.IDictionary`2" /> contains an element with the
    /// specified key.
    /// </summary>
    /// <param name="key">The key to locate in the <see cref="T:System.Collections.Generic.IDictionary`2" />.</param>
    /// <returns>
    /// true if the <see cref="T:System.Collections.Generic.IDictionary`2" /> contains an element with the key; otherwise,
    /// false.
    /// </returns>
    /// <exception cref="T:System.ArgumentNullException">key is null.</exception>
    public bool ContainsKey(string key)
    {
        return _innerDictionary.ContainsKey(key);
    }

    public bool Remove(string key)
    {
        // Deletes by key and reports whether the key existed. The old color in the event comes
        // from the stored entry.
        if (_innerDictionary.TryGetValue(key, out var oldUserColor) && _innerDictionary.Remove(key))
        {
            RaiseUserColorChanged(key, oldUserColor?.Color, null);

            return true;
        }

        return false;
    }

    public bool TryGetValue(string key, out UserColor value)
    {
        // When the key is missing, value is set to its default.
        return _innerDictionary.TryGetValue(key, out value);
    }

    public UserColor this[string key]
    {
        get
        {
            // A missing key throws KeyNotFoundException, as with Dictionary.
            return _innerDictionary[key];
        }
        set
        {
            // The lookup result is ignored. For a new key oldUserColor is null, so the old color
            // becomes null.
            _innerDictionary.TryGetValue(key, out var oldUserColor);
            var oldColor = oldUserColor?.Color;

            var newColor = value.Color;

            _innerDictionary[key] = value;

            // Raised on every assignment, even when the color is unchanged, unlike Add. The event
            // names the entry by the new UserColor's Value.
            RaiseUserColorChanged(value.Value, oldColor, newColor);
        }
    }

    private void RaiseUserColorChanged(string value, Color? oldColor, Color? newColor)
    {
        // With no subscribers this does nothing. Handlers run synchronously on the thread that
        // made the change.
        UserColorChanged?.Invoke(this, new UserColorChangedEventArgs(value, oldColor, newColor));
    }
}
