/*
 * Builds a fixed ladder of candle-width and spacing pairs once in the constructor and serves them
 * by step index through Count and the indexer. Lookups outside the table return a zeroed item
 * instead of throwing, so callers see zero widths past either end.
 */
using System;
using System.Collections.Generic;
using BRITEZA.Foundation.Memory;

namespace BRITEZA.Foundation.GDI
{
	/// <summary>
	/// SpaceWidth grows faster than CandleWidth along the table, from 1 against 1 at step 0 to 440
	/// against 40 at step 26.
	/// </summary>
	public struct ZoomFactorDataItem
	{
		public int CandleWidth;
		public int SpaceWidth;
	}
	/// <summary>
	/// Fixed table of 27 zoom steps, indexes 0 to 26, from narrowest to widest.
	/// </summary>
	public class ZoomFactorValue
	{
		/// <summary>
		/// Never assigned, so both widths stay 0; the indexer hands back a copy of it for any bad
		/// index.
		/// </summary>
		ZoomFactorDataItem ItemNull;

		/// <summary>
		/// Keys run 0 to 26 with no gaps, so the key is also the position.
		/// </summary>
		private Dictionary<int , ZoomFactorDataItem> ZoomFactor = new Dictionary<int , ZoomFactorDataItem>();
		public ZoomFactorValue() {
			int i = 0;

			// One struct is reused for every entry; Add stores a copy, so later edits to item do
			// not change earlier entries.
			ZoomFactorDataItem item = new ZoomFactorDataItem();//0
			item.CandleWidth = 1;
			item.SpaceWidth = 1;
			ZoomFactor.Add(i , item);
			item.CandleWidth = 1;//1
			item.SpaceWidth = 2;
			// The increment before each Add keeps keys unique; Add would throw on a repeated key.
			i++;
			ZoomFactor.Add(i , item);
			item.CandleWidth = 1;
			item.SpaceWidth = 3;
			i++;
			ZoomFactor.Add(i , item);
			item.CandleWidth = 1;
			item.SpaceWidth = 4;
			i++;
			ZoomFactor.Add(i , item);
			item.CandleWidth = 1;//4
			item.SpaceWidth = 5;
			i++;
			ZoomFactor.Add(i , item);
			item.CandleWidth = 1;
			item.SpaceWidth = 6;
			i++;
			ZoomFactor.Add(i , item);
			item.CandleWidth = 1;
			item.SpaceWidth = 7;
			i++;
			ZoomFactor.Add(i , item);
			item.CandleWidth = 1;
			item.SpaceWidth = 8;
			i++;//8
			ZoomFactor.Add(i , item);
			item.CandleWidth = 1;
			item.SpaceWidth = 9;
			i++;//9
			ZoomFactor.Add(i , item);


			// From here the candle widens too: 2 at step 9 up to 40 at step 26.
			item.CandleWidth = 2;
			item.SpaceWidth = 10;
			i++;//10
			ZoomFactor.Add(i , item);
			item.CandleWidth = 2;
			item.SpaceWidth = 12;
			i++;//12
			ZoomFactor.Add(i , item);
			item.CandleWidth = 2;
			item.SpaceWidth = 14;
			i++;//14
			ZoomFactor.Add(i , item);
			item.CandleWidth = 2;
			item.SpaceWidth = 16;
			i++;//16
			ZoomFactor.Add(i , item);
			item.CandleWidth = 2;
			item.SpaceWidth = 20;
			i++;//20
			ZoomFactor.Add(i , item);
			item.CandleWidth = 2;
			item.SpaceWidth = 24;
			i++;//24
			ZoomFactor.Add(i , item);
			item.CandleWidth = 3;
			item.SpaceWidth = 28;
			i++;//28
			ZoomFactor.Add(i , item);
			item.CandleWidth = 3;
			item.SpaceWidth = 32;
			i++;//32
			ZoomFactor.Add(i , item);
			item.CandleWidth = 3;
			item.SpaceWidth = 40;
			i++;//40
			ZoomFactor.Add(i , item);
			item.CandleWidth = 5;
			item.SpaceWidth = 48;
			i++;//48
			ZoomFactor.Add(i , item);
			item.CandleWidth = 5;
			item.SpaceWidth = 56;
			i++;//56
			ZoomFactor.Add(i , item);

			
			item.CandleWidth = 7;
			item.SpaceWidth = 64;
			i++;//64
			ZoomFactor.Add(i , item);
			item.CandleWidth = 7;
			item.SpaceWidth = 80;
			i++;//80
			ZoomFactor.Add(i , item);


			
			item.CandleWidth = 11;
			item.SpaceWidth = 112;
			i++;//112
			ZoomFactor.Add(i , item);

			item.CandleWidth = 15;
			item.SpaceWidth = 144;
			i++;//144
			ZoomFactor.Add(i , item);

			item.CandleWidth = 19;
			item.SpaceWidth = 192;
			i++;//192
			ZoomFactor.Add(i , item);

			item.CandleWidth = 25;
			item.SpaceWidth = 280;
			i++;//280
			ZoomFactor.Add(i , item);

			item.CandleWidth = 40;
			item.SpaceWidth = 440;
			i++;//440
			ZoomFactor.Add(i , item);
		}

		public int Count {
			get {
				return ZoomFactor.Count;
			}
		}
		/// <summary>
		/// For example this[26] gives 40 and 440, while this[27] or this[-1] gives 0 and 0.
		/// </summary>
		public ZoomFactorDataItem this[int i] {
			get {
				// Bounds are checked against Count, which works because keys form the gap-free
				// range 0 to Count - 1.
				if (i >= 0 && i < ZoomFactor.Count) {
					return ZoomFactor[i];
				}
				else {
					return ItemNull;
				}
			}
		}
	}

}
