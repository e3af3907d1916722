/*
 * Converts between DateTime and integer dates packed as year*10000 + month*100 + day, shifts such
 * dates by whole days, and reads the current date and hhmmss time.
 */
using System;

namespace BRITEZA.Foundation.Utils {
	public static class TimeUtils {
		//aDt.Year * 10000 + aDt.Month * 100 + aDt.Day
		public static long LongwordDate(DateTime aDt) {
			return (aDt.Year * 10000 + aDt.Month * 100) + aDt.Day;//20090301
		}

		public static long LongwordDatetime(DateTime aDt) {
			// Multiplying by 10000 appends four zero digits after the packed date.
			return (((long)(aDt.Year * 10000) + (aDt.Month * 100)) + aDt.Day) * 10000;//20090301*10000 => 20090301 00:00:00(恒生服务器时间)
		}

		static public DateTime LongwordDateToDate(int aDate) {
			int iYear;
			int iMonth;
			int iDay;
			// Out-of-range values fall back to the first date of the range; inside it, a bad month
			// or day such as 13 makes the DateTime constructor throw ArgumentOutOfRangeException.
			if ((aDate < 19000101) || (aDate > 20991231)) {
				iYear = 1900;
				iMonth = 1;
				iDay = 1;
			}
			else {
				iYear = aDate / 10000;
				iMonth = (aDate % 10000 / 100);
				iDay = (aDate % 100);
			}

			return new DateTime(iYear , iMonth , iDay);
		}

		/// <summary>
		/// AddDays handles month and year rollover, so the result is always a valid packed date.
		/// </summary>
		static public long PrevLongwordDate(int aDt , int n) {
			DateTime dt = TimeUtils.LongwordDateToDate(aDt);
			dt = dt.AddDays(-1 * n);
			return TimeUtils.LongwordDate(dt);
		}

		static public long NextLongwordDate(int aDt , int n) {
			DateTime dt = TimeUtils.LongwordDateToDate(aDt);
			dt = dt.AddDays(n);
			return TimeUtils.LongwordDate(dt);
		}

		static public bool IsWeekend(System.DateTime aDt) {
			if ((aDt.DayOfWeek == DayOfWeek.Saturday) || (aDt.DayOfWeek == DayOfWeek.Sunday))
				return true;
			else {
				return false;
			}
		}

		static public bool IsMonthEnd(int Date) {
			bool bRet;
			DateTime dtThis = TimeUtils.LongwordDateToDate(Date);
			int iDay = dtThis.Day;
			DateTime dtMonthStart = dtThis.AddDays(1-dtThis.Day);
			DateTime dtMonthEnd = dtMonthStart.AddMonths(1).AddDays(-1);
			if (iDay == dtMonthEnd.Day) {
				bRet = true;
			}
			else {
				bRet = false;
			}
			if (!bRet) {
				// The start of next month minus three days is two days before the last day, so in
				// a 31-day month both day 31 and day 29 return true.
				dtMonthEnd = dtMonthStart.AddMonths(1).AddDays(-3);
				if (iDay == dtMonthEnd.Day) {
					bRet = true;
				}
				else {
					bRet = false;
				}
			}
			return bRet;
		}

		static public long GetSystemDate() {
			return TimeUtils.LongwordDate(DateTime.Now);
		}
		static public int GetSystemTime() {
			DateTime dtNow = DateTime.Now;
			// 14:30:05 gives 143005; all three parts come from one clock read.
			return (dtNow.Hour * 10000 + dtNow.Minute * 100 + dtNow.Second);
		}
	}
}
