/*
 * Answers whether a time of day falls in the trading sessions and whether a packed yyyymmdd date
 * is a trading day, using a built-in rest-day list plus weekends. All members are static, and
 * times are hhmmss integers.
 */
using System;
using BRITEZA.Foundation.Utils;

namespace BRITEZA.Foundation.Utils
{
	public class HKTradeDatetime
	{
		public static int OpenTimeAM = 100000;
		public static int CloseTimeAM = 123000;
		public static int OpenTimePM = 143000;
		public static int CloseTimePM = 160000;

		const int OFFSET = 100000;
		static int[] RestDay = new int[] {
			20090528,//端午节
			20090701,//香港回归日
			20091001,//国庆节
			20091026,//重阳节
			20091225,//圣诞节
		};

		private HKTradeDatetime() {
			ReadRestDay();
		}

		private bool ReadRestDay(){
			return true;
		}

		static private bool _IsOpenTime(
			int Moment) {
			// Each close bound is raised by OFFSET, so the morning test runs from 100000 to 223000
			// and the afternoon test from 143000 to 260000.
			if ((Moment >= HKTradeDatetime.OpenTimeAM &&
				Moment <= HKTradeDatetime.CloseTimeAM + OFFSET) ||
				(Moment >= HKTradeDatetime.OpenTimePM &&
				Moment <= HKTradeDatetime.CloseTimePM + OFFSET)) {
				return true;
			}
			else {
				return false;
			}
		}

		//给定时间，判断当天是不是交易时间
		static public bool IsOpenTime(int Moment)
		{
			return _IsOpenTime(Moment);
		}

		//判断当天是不是交易时间
		static public bool IsOpenTime()
		{
			int Moment = TimeUtils.GetSystemTime();
			return _IsOpenTime(Moment);
		}

		static public bool IsInitTime() {
			return false;
		}

		static private bool ArrayFind<T>(T Target , T[] ArrData) {
			foreach (T _Val in ArrData) {
				if (_Val.Equals(Target)) {
					return true;
				}
			}
			return false;
		}

		static public bool IsTradeDay(int LongwordDate) {
			// A date outside LongwordDateToDate's range is tested as that method's fallback date
			// instead.
			if (ArrayFind(LongwordDate , RestDay) || TimeUtils.IsWeekend(TimeUtils.LongwordDateToDate(LongwordDate))) {
				return false;
			}
			else {
				return true;
			}
		}
	}

}
