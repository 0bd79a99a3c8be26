using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MonoGame.FourEngine.Extensions {
    internal static class DictionaryExt {
        /// <summary>
        /// Wraps a dictionary into a <see cref="ReadOnlyDictionary{TKey,TValue}"/>.
        /// </summary>
        /// <param name="dictionary">Dictionary to wrap.</param>
        /// <typeparam name="TKey">Key type.</typeparam>
        /// <typeparam name="TValue">Value type.</typeparam>
        /// <returns><see cref="IReadOnlyDictionary{TKey,TValue}"/> from <paramref name="dictionary"/>.</returns>
        public static IReadOnlyDictionary<TKey, TValue> ToReadOnly<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary) {
            // The wrapper is a live view; changes to the source dictionary still show through it.
            return new ReadOnlyDictionary<TKey, TValue>(dictionary);
        }
    }
}
