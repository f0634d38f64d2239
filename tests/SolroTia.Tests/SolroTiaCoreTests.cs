/*
 * Saves a shop branch under the root branch straight to the database, then reloads the branch
 * cache and checks the shop's name and level and the root's leaf flag. The constructor rebuilds
 * the database for every test.
 */
using Leopard.Data;
using SolroTia.Core;
using Xunit;

namespace SolroTia.Tests
{
    /// <summary>
    /// SolroTia.Core 直连 MariaDB：机构与机构缓存
    /// </summary>
    public class SolroTiaCoreTests
    {
        public SolroTiaCoreTests()
        {
            TestDatabase.Load("SolroTia.Entity");
        }

        [Fact]
        public void SavedBranchIsInBranchCacheAfterLoad()
        {
            SolroTiaBasicImpl impl = new SolroTiaBasicImpl();
            BSC_Branch root = new BSC_Branch();
            TestDatabase.Check(impl.QueryRootBranch(root));
            // root is passed to QueryRootBranch first so that its BranchID can serve as the new
            // shop's ParentID.
            BSC_Branch shop = new BSC_Branch { BranchName = "一号店", ParentID = root.BranchID };
            TestDatabase.Check(impl.SaveBranch(shop));

            BranchCache cache = SolroTiaFactory.GetBranchCache();
            TestDatabase.Check(cache.LoadCache());
            Assert.Equal("一号店", cache.GetBranchName(shop.BranchID));
            // Expects level 2 for a direct child of the root, and IsLeaf 0 for the root once it
            // has a child.
            Assert.Equal(2, cache.GetBranch(shop.BranchID).NodeLevel);
            Assert.Equal(0, cache.GetBranch(root.BranchID).IsLeaf);
        }
    }
}
