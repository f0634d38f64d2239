/*
 * Exercises entity persistence against the database that TestDatabase.Load prepares. A dictionary
 * row goes through insert, select by code, update, filtered query and delete. An operator row
 * checks that inserts fill the identity and that lookup by identity works. An express-fee row
 * checks that, once the cached table config enables a sequence, the sequence supplies the
 * identity. Every call that returns a LeopardReturn is passed through TestDatabase.Check.
 */
using System.Collections;
using Leopard.Cache;
using Leopard.Data;
using Xunit;

namespace SolroTia.Tests
{
    /// <summary>
    /// Leopard 数据核心：实体配置、BaseEntity 读写与 EntityQueryer 查询(MariaDB)
    /// </summary>
    public class LeopardCoreTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so TestDatabase.Load runs before every test
        /// method.
        /// </summary>
        public LeopardCoreTests()
        {
            TestDatabase.Load();
        }

        [Fact]
        public void EntityInsertSelectUpdateDeleteAndQuery()
        {
            // The later assertions assume the configured DBMS is MySql.
            Assert.Equal(EDBMS.MySql, LeopardConfigs.DBMS);

            LPD_Dict dict = new LPD_Dict();
            dict.DictCode = "PayType";
            dict.DictName = "付款方式";
            dict.DictType = 1;
            TestDatabase.Check(dict.Insert());

            LPD_Dict read = new LPD_Dict();
            read.DictCode = "PayType";
            // Select fills the remaining fields from the row matching DictCode.
            TestDatabase.Check(read.Select());
            Assert.Equal("付款方式", read.DictName);
            // The insert stamped the current domain on the row, although the test never set
            // DomainID.
            Assert.Equal(LeopardFactory.GetDomainID(), read.DomainID);

            read.DictName = "结算方式";
            TestDatabase.Check(read.Update());
            EntityQueryer queryer = new EntityQueryer("LPD_Dict");
            queryer.AddFilter("DictType", 1);
            TestDatabase.Check(queryer.Query());
            // The count is exact, so any other DictType 1 dictionary visible to this query would
            // fail the assertion.
            Assert.Equal(1, queryer.EntityCount);
            Assert.Equal("结算方式", ((LPD_Dict)queryer.GetEntity(0)).DictName);

            TestDatabase.Check(read.Delete());
            Assert.False(new LPD_Dict { DictCode = "PayType" }.Exist());
            // Deleting a row that is already gone reports failure.
            Assert.True(read.Delete().IsUnSuccess());
        }

        [Fact]
        public void InsertWithIdentityReturnsNewIdAndSelectByIdentity()
        {
            LPD_Operator op = new LPD_Operator();
            op.OperatorNo = "001";
            op.OperatorName = "张三";
            TestDatabase.Check(op.Insert());
            // Insert writes the generated identity back into OperatorID.
            Assert.True(op.OperatorID > 0);

            LPD_Operator second = new LPD_Operator { OperatorNo = "002" };
            TestDatabase.Check(second.Insert());
            // Consecutive inserts get consecutive identities.
            Assert.Equal(op.OperatorID + 1, second.OperatorID);

            LPD_Operator read = new LPD_Operator { OperatorID = op.OperatorID };
            TestDatabase.Check(read.SelectByIdentity());
            Assert.Equal("张三", read.OperatorName);
            // An identity with no row makes SelectByIdentity report failure.
            Assert.True(new LPD_Operator { OperatorID = 999 }.SelectByIdentity().IsUnSuccess());
        }

        [Fact]
        public void SequenceEnabledEntityTakesItsIdentityFromTheSequence()
        {
            TableConfig config = EntityConfigCache.Current.GetTableConfig("LPD_ExpressFee");
            // This changes the shared cached config, so the finally block must switch it back.
            // Otherwise later LPD_ExpressFee inserts would keep drawing identities from the
            // sequence.
            config.SequenceEnabled = true;
            try
            {
                TestDatabase.Check(new LeopardImpl().SaveSequence(1, new LPD_Sequence { SequenceCode = "ExpressFeeID", SequenceName = "快递费用", CurrentValue = 500, StartValue = 1, MaxValue = 99999999 }));
                LPD_ExpressFee first = new LPD_ExpressFee { ExpressCompanyCode = "SF" };
                TestDatabase.Check(first.Insert());
                LPD_ExpressFee second = new LPD_ExpressFee { ExpressCompanyCode = "YTO" };
                TestDatabase.Check(second.Insert());
                // The sequence's CurrentValue of 500 is the first identity handed out, and each
                // insert advances it by one.
                Assert.Equal(500, first.ExpressFeeID);
                Assert.Equal(501, second.ExpressFeeID);
                LPD_ExpressFee read = new LPD_ExpressFee { ExpressFeeID = 501 };
                TestDatabase.Check(read.SelectByIdentity());
                Assert.Equal("YTO", read.ExpressCompanyCode);
            }
            finally
            {
                config.SequenceEnabled = false;
            }
        }
    }
}
