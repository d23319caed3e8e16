/*
 * Checks that the SQL parser turns each statement kind into a statement of the matching
 * StatementType, and that printing a parsed query gives text that parses back to the same print.
 * Parse calls parseQuery with an empty variable dictionary and a fresh program context over the
 * given database, and drops the debug text. A null program means failure, and the errors text then
 * serves as the assertion message. Every theory row parses against SqlTests.Sample, and only the
 * first statement's type is checked.
 */
using System.Collections.Concurrent;
using System.Threading;
using irdb;
using Xunit;

namespace irdb.Tests
{
    // The SQL grammar's actions: each statement kind becomes its InMemoryProgram statement
    public class ParserTests
    {
        static InMemoryProgram Parse(InMemoryDatabase db, string sql, out string errors)
        {
            string debug;
            // A new, empty dictionary means no variables are declared beforehand, and each call
            // gets its own context.
            return db.parseQuery(sql, new ConcurrentDictionary<string, ImpVar>(), out errors, out debug, new InMemoryProgramContext(db, CancellationToken.None));
        }

        [Theory]
        [InlineData("select a from t where a > 1 group by a having count(*) > 0 order by a limit 5", StatementType.SELECT)]
        [InlineData("with w as (select a from t) select a from w", StatementType.WITH)]
        [InlineData("update t set b = 'x' where a = 1", StatementType.UPDATE)]
        [InlineData("delete from t where a = 1", StatementType.DELETE)]
        [InlineData("insert into t (a) values (1)", StatementType.INSERT)]
        [InlineData("create table n (a int, b varchar(10))", StatementType.CREATE_TABLE)]
        [InlineData("drop table n", StatementType.DROPTABLE)]
        [InlineData("create view v as select a from t", StatementType.CREATE_VIEW)]
        [InlineData("create procedure p @x int as select a from t where a = @x", StatementType.CREATE_PROCEDURE)]
        [InlineData("create function f(@x int) returns table as return (select a from t where a = @x)", StatementType.CREATE_FUNCTION)]
        [InlineData("declare @v int", StatementType.DECLARE)]
        [InlineData("set @v = 1", StatementType.SET)]
        [InlineData("if 1 = 1 print 'y' else print 'n'", StatementType.IF)]
        [InlineData("while 1 = 0 begin print 'x' end", StatementType.WHILE)]
        [InlineData("begin try print 'x' end try begin catch print 'y' end catch", StatementType.TRY_CATCH)]
        [InlineData("exec p 1", StatementType.EXEC_PROCEDURE)]
        [InlineData("exec ('select 1 as x')", StatementType.EXEC_DYNAMIC_PROCEDURE)]
        [InlineData("print 'hello'", StatementType.PRINT)]
        [InlineData("return", StatementType.RETURN)]
        public void StatementKind_ParsesToItsStatement(string sql, StatementType expected)
        {
            string errors;
            InMemoryProgram program = Parse(SqlTests.Sample(), sql, out errors);
            // On failure the parser's errors text becomes the assertion message.
            Assert.True(program != null, errors);
            Assert.Equal(expected, program.statements[0].statementType);
        }

        [Fact]
        public void PrintedQuery_ParsesAgain()
        {
            var db = SqlTests.Sample();
            string errors;
            // The query covers IN, NOT LIKE, an aggregate with an alias, GROUP BY, ORDER BY and a
            // two-argument LIMIT.
            InMemoryProgram program = Parse(db, "select b, sum(c) as s from t where a in (1,2) and not b like 'x%' group by b order by b limit 1,2", out errors);
            string printed = program.statements[0].ToString();
            InMemoryProgram again = Parse(db, printed, out errors);
            Assert.True(again != null, errors);
            // The first print is compared with the second, not with the original text, so only
            // stable printing is required.
            Assert.Equal(printed, again.statements[0].ToString());
        }
    }
}
