/*
 * Keeps the five most recent messages, plus a newline-joined copy in String that is rebuilt on
 * every Add; the sixth Add drops the first message.
 */
using System.Collections.Generic;

namespace Lore.Util
{
	public static class Log
	{
		private static Queue<string> queue = new Queue<string>();

		public static string String { get; private set; }
		public static int Count { get { return queue.Count; } }

		private static int limit = 5;

		public static void Add(string message)
		{
			queue.Enqueue(message);
			if (queue.Count > limit)
				queue.Dequeue();

			queue.TrimExcess();

			String = string.Empty;

			int i = 0;
			foreach (var str in queue)
			{
				if (i++ > 0)
					String += "\n";

				String += str;
			}
		}

		public static string[] Get()
		{
			return queue.ToArray();
		}
	}
}
