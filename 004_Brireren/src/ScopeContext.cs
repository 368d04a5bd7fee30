/*
 * A scope name and a second part (a tab title, or empty when scopes are not managed per tab).
 * Two contexts are equal when both parts are equal, so a context can key a dictionary.
 */
namespace Brireren
{
    using System;

    public class ScopeContext : IEquatable<ScopeContext>
    {
        public ScopeContext(string scope, string key)
        {
            Scope = scope;
            Key = string.IsNullOrEmpty(key) ? scope : $"{scope}_{key}";
        }

        public string Scope { get; }

        /// <summary>
        /// The scope name alone, or the scope name and the second part joined by an underscore.
        /// </summary>
        public string Key { get; }

        public bool Equals(ScopeContext other)
        {
            if (other is null)
            {
                return false;
            }

            return string.Equals(Scope, other.Scope) && string.Equals(Key, other.Key);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ScopeContext);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Scope, Key);
        }

        public override string ToString()
        {
            return Key;
        }
    }
}
