using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace milefen.Court.Client.Infrastructure
{
	public static class EasyOp
	{
		/// <summary>
		/// Runs excute up to time attempts, pausing 500 ms between failures; time 3 means at most
		/// three calls and two pauses. The last failure is rethrown.
		/// </summary>
		public static async Task<T> TryDoAsync<T>(Func<Task<T>> excute, int time = 3)
		{
			T result = default(T);
			do
			{
				time--;
				try
				{
					result = await excute();
				}
				catch (Exception ex)
				{
					if (time <= 0)
					{
						throw ex;
					}
					// Blocks the calling thread during the pause rather than yielding.
					Thread.Sleep(500);
					continue;
				}
				break;
			}
			while (time > 0);
			// With time of zero or less, excute still runs once; a failure then is thrown at once.
			return result;
		}

		public static async Task TryDoAsync(Func<Task> excute, int time = 3)
		{
			do
			{
				time--;
				try
				{
					await excute();
				}
				catch (Exception ex)
				{
					if (time <= 0)
					{
						throw ex;
					}
					Thread.Sleep(500);
					continue;
				}
				break;
			}
			while (time > 0);
		}

		public static T TryDo<T>(Func<T> excute, int time = 3)
		{
			T result;
			result = default(T);
			do
			{
				time--;
				try
				{
				 result =excute.Invoke();
				}
				catch (Exception ex)
				{
					if (time <= 0)
					{
						throw ex;
					}
					Thread.Sleep(500);
					continue;
				}
				break;
			}
			while (time > 0);
			return result;
		}
	}
}
