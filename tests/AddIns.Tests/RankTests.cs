/*
 * Checks that a SimpleRankView, once added to a form and shown, starts with rank category 0, item
 * 2 and an empty ItemFunctionId.
 */
using System.Windows.Forms;
using BRITEZA.RENRILIN.AddIns;
using Xunit;

namespace AddIns.Tests
{
    public class RankTests
    {
        [Fact]
        public void SimpleRankViewLoadsWithItsDefaultRank()
        {
            using (Form form = new Form())
            {
                SimpleRankView view = new SimpleRankView();
                form.Controls.Add(view);
                form.Show();
                Assert.Equal(new[] { 0, 2 }, new[] { view.RankId.CategoryId, view.RankId.ItemId });
                Assert.Equal("", view.ItemFunctionId);
            }
        }
    }
}
