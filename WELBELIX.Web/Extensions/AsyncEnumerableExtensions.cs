/*
 * Collects an asynchronous sequence into a list, checking the argument before any awaiting starts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WELBELIX.Web.Extensions
{
    public static class AsyncEnumerableExtensions
    {
        public static Task<List<T>> ToListAsync<T>(this IAsyncEnumerable<T> source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Returning the local function's task means a null source throws at the call itself,
            // not later when the task is awaited.
            return CollectAsync();

            async Task<List<T>> CollectAsync()
            {
                var list = new List<T>();

                await foreach (var item in source)
                    list.Add(item);

                return list;
            }
        }
    }
}
