/*
 * Keeps game, local and server clocks in whole seconds, each built from Unity's unscaled time plus
 * a fixed start offset, and drives timed callbacks. SyncServerTime records a server offset, and
 * once it is set NowServer and NowServerMs use it instead of local time. Each frame, Update fires
 * every registered Alarm whose millisecond timestamp has reached NowServerMs, then ticks every
 * registered ITick. Initialize must run before Update or any Register call, because the three
 * lists are created only there.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Galletor.Hunter.Framework.Util;

namespace Galletor.Hunter.Framework.GameTime
{
	/// <summary>
	/// 时间管理，地心守护，添加server同步时间、服务器时优先使用server时间
	/// </summary>
	[Common.SingletonMono(Hierarchy = "Framework")]
	public class TimeManager : MonoBehaviour
	{
        //本地时间起始值
        private static readonly int _localStart = TimeUtil.DateTimeToTimestamp(DateTime.Now);
        //服务器端时间起始值
        private static int _serverStart = -1;
        //由于网路延时 误差不应超过3s
        public static int TolerantTime = 3;

        /// <summary>
        /// The server time is adopted only when it is positive and either no offset is set yet or
        /// the current server clock has drifted more than TolerantTime seconds. Example: at NowGame
        /// 100, a time of 5000 gives _serverStart 4900; a later report of 5002 at NowGame 100
        /// differs by 2 and is ignored.
        /// </summary>
        public static void SyncServerTime(int time)
        {
            if (time>0)
            {
                if (_serverStart == -1 || Mathf.Abs(time - NowServer) > TolerantTime)
                {
                    //更改时间
                    _serverStart = time - NowGame;
                }
            }
        }

        /// <summary>
		/// 当前游戏累计时间
		/// </summary>
		public static int NowGame
		{
			get
			{
				return (int)Time.unscaledTime;
			}
		}

		/// <summary>
		/// 当前本地时间
		/// </summary>
		public static int NowLocal
		{
            get
            {
                return _localStart + NowGame;
            }
		}

        /// <summary>
        /// 当前本地时间 ms
        /// </summary>
        public static long NowLocalMs
        {
            get
            {
                // The start offset contributes whole seconds and the unscaled game time supplies
                // the sub-second part.
                return _localStart * 1000L + (long)(Time.unscaledTime * 1000);
            }
        }

        /// <summary>
        /// 当前服务器时间
        /// </summary>
        public static int NowServer
        {
            get
            {
                // A start of zero or less, including the unset -1, falls back to local time.
                if (_serverStart <= 0) return NowLocal;
                return _serverStart + NowGame;
            }
        }

        /// <summary>
        /// 当前服务器时间 ms
        /// </summary>
        public static long NowServerMs
        {
            get
            {
                if (_serverStart <= 0) return NowLocalMs;
                return _serverStart * 1000L + (long)(Time.unscaledTime * 1000);
            }
        }

		private List<Alarm> _waitForRemoveAlarm;
		private List<ITick> _tickObjs;

		private List<Alarm> _alarms;

		private void Update()
		{
			// _alarms is kept sorted by Timestamp, so the loop stops at the first alarm that is
			// still in the future.
			long timestamp = NowServerMs;
			for (int i = 0; i < _alarms.Count; ++i)
			{
				var alarm = _alarms[i];
				if (alarm.Timestamp > timestamp) break;

				alarm.Handler();

				// Fired alarms are removed after the loop, because removing them inside it would
				// shift the indices being walked.
				_waitForRemoveAlarm.Add(alarm);
			}

			foreach (var removeAlarm in _waitForRemoveAlarm)
				_alarms.Remove(removeAlarm);
			_waitForRemoveAlarm.Clear();

			// Ticks receive the scaled Time.deltaTime, while alarms follow unscaled server time.
			foreach (var tickObj in _tickObjs)
				tickObj.Tick(Time.deltaTime);
		}

		public void RegisterTick(ITick tickObj)
		{
			if (!_tickObjs.Contains(tickObj))
				_tickObjs.Add(tickObj);
		}

		public void UnRegisterTick(ITick tickObj)
		{
			if (_tickObjs.Contains(tickObj))
				_tickObjs.Remove(tickObj);
		}

		public void Initialize()
		{
			_tickObjs = new List<ITick>();
			_alarms = new List<Alarm>();
			_waitForRemoveAlarm = new List<Alarm>();
		}

		/// <summary>
		/// A new alarm goes in before the first alarm with a strictly greater timestamp, so equal
		/// timestamps keep registration order. Adding 20 to [10, 20, 30] puts it at index 2, before
		/// 30. An instance that is already registered is ignored.
		/// </summary>
		public void RegisterAlarm(Alarm alarm)
		{
			if (_alarms.Contains(alarm)) return;

			bool inserted = false;
			for(int i = 0; i<_alarms.Count; ++i)
			{
				if (_alarms[i].Timestamp <= alarm.Timestamp) continue;

				inserted = true;
				_alarms.Insert(i, alarm);
				break;
			}

			if(!inserted)
			{
				_alarms.Add(alarm);
			}
		}

		public void UnRegisterAlarm(Alarm alarm)
		{
			if(_alarms.Contains(alarm))
			{
				_alarms.Remove(alarm);
			}
		}

		public static TimeManager Instance
		{
			get { return Common.SingletonMono.GetInstance<TimeManager>(); }
		}
	}

	public class Alarm
	{
		public Alarm(long timestamp, Action handler)
		{
			Timestamp = timestamp;
			Handler = handler;
		}

		public long Timestamp { get; private set; }
		public Action Handler { get; private set; }
	}
}
