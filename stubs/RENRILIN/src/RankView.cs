// Stand-in for the RENRILIN terminal's rank board (BRITEZA.RENRILIN.AddIns.RankView/RankId), part of the plain
// stand-in of its framework: a real one needs the terminal's live quotes. It only holds the rank and the item
// function its subclass sets.
using System.Windows.Forms;

namespace BRITEZA.RENRILIN.AddIns
{
    public class RankView : UserControl
    {
        public RankId RankId { get; set; }

        public string ItemFunctionId { get; set; }
    }

    public class RankId
    {
        public RankId(int categoryId, int itemId)
        {
            CategoryId = categoryId;
            ItemId = itemId;
        }

        public int CategoryId { get; private set; }
        public int ItemId { get; private set; }
    }
}
