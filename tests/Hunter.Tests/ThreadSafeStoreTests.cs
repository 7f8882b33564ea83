/*
 * Checks that the store runs its creator once for each new key, returns the cached value on later
 * gets, and refuses a null creator with ArgumentNullException.
 */
using System;
using Newtonsoft.Json.Utilities;
using Xunit;

namespace Hunter.Tests
{
	public class ThreadSafeStoreTests
	{
		[Fact]
		public void CreatorRunsOncePerKey()
		{
			int calls = 0;
			ThreadSafeStore<string, object> store = new ThreadSafeStore<string, object>(k => { calls++; return new object(); });
			object a = store.Get("a");
			Assert.Same(a, store.Get("a"));
			Assert.NotSame(a, store.Get("b"));
			// There are two calls, one for "a" and one for "b". The second Get("a") is served from
			// the store.
			Assert.Equal(2, calls);
		}

		[Fact]
		public void NullCreatorIsRefused()
		{
			Assert.Throws<ArgumentNullException>(() => new ThreadSafeStore<string, object>(null));
		}
	}
}
