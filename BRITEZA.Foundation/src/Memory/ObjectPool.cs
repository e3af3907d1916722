using System;
using System.Collections;
using System.Threading;
using System.Timers;

namespace BRITEZA.Foundation.Memory
{
    /// <summary>
    /// Base for pools; each pool keeps its own Hashtables of checked-out and idle objects.
    /// </summary>
    public abstract class ObjectPool
	{
		private long _LastCheckOut;
		private System.Timers.Timer _Timer = new System.Timers.Timer();
		/// <summary>
		/// Idle objects older than 30 seconds are expired on each timer tick.
		/// </summary>
		private long _GARBAGE_INTERVAL = 30000; // 30 sec
		Hashtable Locked = Hashtable.Synchronized(new Hashtable());
		Hashtable unLocked = Hashtable.Synchronized(new Hashtable());
		protected ObjectPool() {
			_LastCheckOut = DateTime.Now.Ticks;
			_Timer.Enabled = true;
			_Timer.Interval = _GARBAGE_INTERVAL;
			_Timer.Elapsed += new ElapsedEventHandler(this.CollectGarbage);
		}

		public object GetObjectFromPool() {
			long now = DateTime.Now.Ticks;
			_LastCheckOut = now;

			object obj = null;

			lock (this) {
				try {
					// Walks a copy, so removing an invalid object lets the loop go on to the next one.
					foreach (DictionaryEntry de in new Hashtable(unLocked)) {
						obj = de.Key; 
						if (IsValidate(obj)) {
							unLocked.Remove(obj);
							// Key is the object and value the checkout time in ticks.
							Locked.Add(obj , now);
							return obj;
						}
						else {
							unLocked.Remove(obj);
							Expire(obj);
							obj = null;
						}
					}
				}catch (Exception) {
					
				}

				obj = CreateOneObject();
				Locked.Add(obj , now);
			}

			return obj;
		}

		protected abstract object CreateOneObject();
		protected abstract bool IsValidate(object obj);
		protected abstract void Expire(object obj);

		/// <summary>
		/// Null is ignored.
		/// </summary>
		public void ReturnObjectToPool(object obj) {
			if (obj != null) {
				lock (this) {
					Locked.Remove(obj);
					unLocked.Add(obj , DateTime.Now.Ticks);
				}
			}
		}

		private void CollectGarbage(object sender , System.Timers.ElapsedEventArgs ea) {
			object obj;
			IDictionaryEnumerator it;

			lock (this) {
				long now = DateTime.Now.Ticks;

				it = new Hashtable(unLocked).GetEnumerator();

				try {
					while (it.MoveNext()) {
						obj = it.Key;
						// The enumerator walks a copy, so every stale object is expired on this tick.
						if (now - (long)unLocked[obj] > _GARBAGE_INTERVAL * TimeSpan.TicksPerMillisecond) {
							unLocked.Remove(obj);
							Expire(obj);
							obj = null;
						}
					}
				}catch (Exception) {
					
				}
			}
		}
	}
}
