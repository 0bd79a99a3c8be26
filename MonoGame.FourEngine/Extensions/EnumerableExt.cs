using System.Collections;
using System.Collections.Generic;

namespace MonoGame.FourEngine.Extensions {
    /// <summary>
    /// <c>Enumerable</c> related extension method class.
    /// </summary>
    public static class EnumerableExt {
        /// <summary>
        /// Filters an <see cref="IEnumerable"/> by the given type.
        /// </summary>
        /// <typeparam name="T">Type of items we want.</typeparam>
        /// <param name="enumerable">Enumerable to extend.</param>
        /// <returns>Enumerable of instances of <typeparamref name="T"/>.</returns>
        public static IEnumerable<T> Filter<T>(this IEnumerable enumerable) {
            // Items that are not T, and nulls, are skipped lazily, so the source is read only as
            // the result is enumerated.
            foreach (var o in enumerable) {
                if (!(o is T asType)) {
                    continue;
                }

                yield return asType;
            }
        }
    }
}
