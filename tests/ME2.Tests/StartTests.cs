using System.Windows.Forms;
using Xunit;

namespace RALVIRIX.ME2.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensWithTheRootInItsTree()
        {
            using (var form = new RALVIRIX.ME2.src.frmMain())
            {
                form.Show();
                var tree = TestUtil.Find<TreeView>(form, "treDirectory");
                Assert.Equal("/", ((System.IO.DirectoryInfo)tree.Nodes[0].Tag).FullName);
            }
        }
    }
}
