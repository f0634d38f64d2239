/*
 * Tests the remoting path in two ways. RemotingTests packs a call with the Json or Xml packer and
 * hands the text straight to RemotingServiceManager.Current.Process in the same process, with no
 * network in between. It then unpacks the response. ServerRemotingTests instead connects through
 * TestServer over HTTP or TCP and calls LeopardImpl as an ordinary client. It then reads the saved
 * data back and repeats a query under a longer session ID.
 */
using System.Collections;
using System.Text;
using Leopard.Data;
using Leopard.Remoting;
using Xunit;

namespace SolroTia.Tests
{
    /// <summary>
    /// 远程调用：打包请求、服务端分派调用、打包响应、解包(Json 与 Xml)
    /// </summary>
    public class RemotingTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the database and the service config are
        /// loaded before every Process call in that test.
        /// </summary>
        public RemotingTests()
        {
            TestDatabase.Load();
            TestDatabase.Check(RemotingServiceManager.Current.LoadConfig());
        }

        /// <summary>
        /// 模拟客户端打包一次调用，交给服务端处理，解包响应
        /// </summary>
        static LeopardReturn CallThroughPackers(ELeopardRemotingCallFormatType format, string service, string method, ArrayList fields, out ArrayList responseFields)
        {
            // The request and the response use the same format. An Xml request is answered in Xml
            // and unpacked with the Xml packer.
            string request, response, serviceName, methodName;
            LeopardReturn responseReturn;
            if (format == ELeopardRemotingCallFormatType.Xml)
                TestDatabase.Check(LeopardRemotingXmlPacker.PackXml(Encoding.UTF8, service, method, null, fields, out request));
            else
                TestDatabase.Check(LeopardRemotingJsonPacker.PackJson(Encoding.UTF8, service, method, null, fields, out request));
            // Failures such as an unknown service or method come back inside this response string
            // rather than as exceptions, and UnknownServiceOrMethodAnswersError relies on that.
            response = RemotingServiceManager.Current.Process(format, null, Encoding.UTF8, request);
            if (format == ELeopardRemotingCallFormatType.Xml)
                TestDatabase.Check(LeopardRemotingXmlPacker.UnpackXml(response, out serviceName, out methodName, out responseReturn, out responseFields));
            else
                TestDatabase.Check(LeopardRemotingJsonPacker.UnpackJson(response, out serviceName, out methodName, out responseReturn, out responseFields));
            // Only the echoed method name is asserted; the echoed service name is not checked.
            Assert.Equal(method, methodName);
            // The return is not checked here, so each caller decides whether a failed return is
            // expected.
            return responseReturn;
        }

        /// <summary>
        /// Runs once per format, so both packers and both Process branches see the same save and
        /// query.
        /// </summary>
        [Theory]
        [InlineData(ELeopardRemotingCallFormatType.Json)]
        [InlineData(ELeopardRemotingCallFormatType.Xml)]
        public void SaveAndQueryRoundTrip(ELeopardRemotingCallFormatType format)
        {
            ArrayList responseFields;
            ArrayList fields = new ArrayList();
            fields.Add(new LeopardRemotingField("EditMode", 1, false));
            // The entity is sent as a single field value. DictType 2 is the value the following
            // query filters on.
            fields.Add(new LeopardRemotingField("Dict", new LPD_Dict { DictCode = "Unit", DictName = "单位", DictType = 2 }, false));
            TestDatabase.Check(CallThroughPackers(format, "LeopardImpl", "SaveDict", fields, out responseFields));

            fields = new ArrayList();
            fields.Add(new LeopardRemotingField("DictType", 2, false));
            fields.Add(new LeopardRemotingField("StartIndex", 0, false));
            fields.Add(new LeopardRemotingField("MaxCount", 10, false));
            // Check fails the test on an unsuccessful return and otherwise hands the return on, so
            // its table can be read.
            LeopardReturn ret = TestDatabase.Check(CallThroughPackers(format, "LeopardImpl", "QueryDictList", fields, out responseFields));
            // Exactly one row holds only if the loaded database has no other dict of type 2.
            Assert.Equal(1, ret.ReturnTable.Rows.Count);
            Assert.Equal("单位", ret.ReturnTable.Rows[0]["DictName"]);
        }

        [Fact]
        public void UnknownServiceOrMethodAnswersError()
        {
            ArrayList responseFields;
            // A method that the known service lacks; the returned message must name it.
            LeopardReturn ret = CallThroughPackers(ELeopardRemotingCallFormatType.Json, "LeopardImpl", "NoSuchMethod", new ArrayList(), out responseFields);
            Assert.True(ret.IsUnSuccess());
            Assert.Contains("NoSuchMethod", ret.ReturnMessage);
            // An unknown service name paired with a real method name also yields a failed return.
            Assert.True(CallThroughPackers(ELeopardRemotingCallFormatType.Json, "NoSuchImpl", "QueryDictList", new ArrayList(), out responseFields).IsUnSuccess());
        }

        [Fact]
        public void DatabaseServiceReadsEntityTable()
        {
            // The row is inserted by the entity itself, not through remoting, so the Database
            // service reads data it did not write.
            TestDatabase.Check(new LPD_Dict { DictCode = "Color", DictName = "颜色" }.Insert());
            ArrayList responseFields;
            ArrayList fields = new ArrayList();
            fields.Add(new LeopardRemotingField("SelectFieldNameList", new ArrayList { "DictCode", "DictName" }, false));
            fields.Add(new LeopardRemotingField("WhereFieldNameList", new ArrayList { "DictCode" }, false));
            fields.Add(new LeopardRemotingField("TableName", "LPD_Dict", false));
            // Parameter values are keyed by the where field name, here DictCode = Color.
            fields.Add(new LeopardRemotingField("ParameterList", new Hashtable { { "DictCode", "Color" } }, false));
            TestDatabase.Check(CallThroughPackers(ELeopardRemotingCallFormatType.Json, "Database", "GetDataTable", fields, out responseFields));
            // The table comes back as a response field named ReturnTable and is read from
            // responseFields, not from the LeopardReturn.
            System.Data.DataTable table = (System.Data.DataTable)LeopardRemotingField.GetFieldValue(responseFields, "ReturnTable");
            Assert.Equal("颜色", table.Rows[0]["DictName"]);
        }
    }
}

namespace SolroTia.Tests
{
    /// <summary>
    /// 客户端经运行中的服务端调用(HTTP 与 TCP)
    /// </summary>
    public class ServerRemotingTests
    {
        [Theory]
        [InlineData(Leopard.Util.ERemotingProtocol.Http, ELeopardRemotingCallFormatType.Json)]
        [InlineData(Leopard.Util.ERemotingProtocol.Tcp, ELeopardRemotingCallFormatType.Xml)]
        public void ClientCallsImplThroughServer(Leopard.Util.ERemotingProtocol protocol, ELeopardRemotingCallFormatType format)
        {
            // Puts this process in remoting connect mode, so the LeopardImpl calls below are sent
            // to the running server; the next line confirms the mode.
            TestServer.Connect(protocol, format);
            Assert.True(Leopard.Cache.LeopardConfigs.IsRemotingConnectMode);
            LeopardImpl impl = new LeopardImpl();
            // A fresh code per run keeps the query below to a single row even when earlier runs
            // left dicts behind.
            string code = TestServer.NewCode("D");
            TestDatabase.Check(impl.SaveDict(1, new LPD_Dict { DictCode = code, DictName = "远程字典" }));
            LeopardReturn ret = TestDatabase.Check(impl.QueryDictList(0, code, null, 0, 10));
            Assert.Equal(1, ret.ReturnTable.Rows.Count);
            Assert.Equal("远程字典", ret.ReturnTable.Rows[0]["DictName"]);

            LPD_Dict read = new LPD_Dict { DictCode = code };
            // The entity Select also goes through the server connection and must see the row saved
            // remotely.
            TestDatabase.Check(read.Select());
            Assert.Equal("远程字典", read.DictName);

            // 长于报文头20位的会话标识(新会话的GUID)不挤乱其后的字段
            LeopardRemotingServer server = LeopardRemotingServer.GetDefaultInstance();
            // Saved so that the finally block can restore it; otherwise later calls would keep
            // sending the new ID.
            string sessionID = server.SessionID;
            // With this ID set, the query must still return the saved row.
            server.SessionID = new LeopardRemotingSession().SessionID;
            try
            {
                Assert.Equal(1, TestDatabase.Check(impl.QueryDictList(0, code, null, 0, 10)).ReturnTable.Rows.Count);
            }
            finally
            {
                server.SessionID = sessionID;
            }

            // A raw request with no typed impl; an unknown method comes back as a failed return
            // naming it.
            LeopardReturn unknown = new LeopardRemotingRequest().Call("LeopardImpl", "NoSuchMethod");
            Assert.True(unknown.IsUnSuccess());
            Assert.Contains("NoSuchMethod", unknown.ReturnMessage);
        }
    }
}
