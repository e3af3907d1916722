/*
 * Plain value bag of named System.Drawing colors for chart, quote grid, order and panel painting,
 * with arrays for the MA and Tech line series. It has no constructor or logic, so each field
 * starts as the default Color until a caller fills it.
 */
using System.Drawing;

namespace BRITEZA.Foundation.GDI
{
	/// <summary>
	/// Being a struct, assignment copies every Color field, but the MA and Tech arrays are
	/// references, so copies share the same array contents.
	/// </summary>
	public struct GraphColorSet
	{
		public Color PriceLine;
		public Color AvePrice;
		public Color VolumeLine;
		public Color CandleUp;
		public Color CandleDown;
		public Color American;
		public Color Times;
		public Color Dates;
		public Color TabBoardColor;
		public Color TabFontColor;
		public Color TabPitchOnBackgd;
		public Color ScrollBarBoard;
		public Color ScrollBarArrow;
		public Color SCrollBarDrag;
		public Color Backgd0;
		public Color Backgd1;
		public Color Backgd2;
		public Color Border;
		public Color Grid;
		public Color Text;
		public Color TitleText;
		public Color TitleBackgd;
		public Color TitleBorder;
		public Color HighLightPriceLabel;
		public Color PanelTitle;
		public Color Labels;
		public Color PriceUp;
		public Color PriceSame;
		public Color PriceDown;
		public Color Volume;
		public Color Volume2;
		public Color NoColor;
		public Color CoorMiddle;
		public Color VolumeUp;
		public Color VolumeSame;
		public Color VolumeDown;
		public Color AveBidPrice;
		public Color AveOfferPrice;
		/// <summary>
		/// In a default or new instance these arrays are null, so they must be allocated before
		/// indexing.
		/// </summary>
		public Color[] MA;
		public Color[] Tech;
		public Color TechLabel;
		public Color TechPercentGrid;
		public Color Chips;
		public Color ChipsUp;
		public Color ChipsDown;
		public Color Quan;
		public Color FlyDataBackgd;
		public Color FlyDataTitleText;
		public Color FlyDataTitleBackgd;
		public Color FlyDataBorder;
		public Color FlyDataShadow;
		public Color FlyDataTitleBackgd2;
		public Color HoriPriceBackgd;
		public Color HoriPriceBorder;
		public Color HoriPrice;
		public Color QuoteGridTitle;
		public Color QuoteGridLine;
		public Color QuoteGridLabel;
		public Color QuoteGridHighLightBackgd;
		public Color QuoteGridSortedTitle;
		public Color CellLine;
		public Color WithIndex;
		public Color ChartHighLight;
		public Color HighLightBkColor;
		public Color HighLightText;
		public Color CancelOrder;
		public Color DealOrder;
		public Color NewOrder;
		public Color NormalOrder;
		public Color BigOrder;
		public Color InfoMine;
	}
}
