/*
 * Runs multi-statement SQL batches through SqlTests.Sample and SqlTests.Rows, then checks the
 * table t, or the returned rows, to show which statements ran. The tests cover variables, WHILE,
 * IF/ELSE, TRY/CATCH, RETURN and BREAK, stored procedures, views and scalar functions.
 */
using irdb;
using Xunit;

namespace irdb.Tests
{
    // SQL programs: the grammar's statement kinds, run by InMemoryProgram
    public class ProgramTests
    {
        [Fact]
        public void DeclareWhileIfTryCatch_RunAsAProgram()
        {
            var db = SqlTests.Sample();
            // Trace: the loop inserts 10, 11 and 12 and leaves @i at 3, so the IF branch adds 20
            // and the ELSE is skipped. Selecting from a missing table fails inside TRY, so the
            // CATCH adds 40.
            SqlTests.Rows(db, @"declare @i int
set @i = 0
while @i < 3
begin
  insert into t (a,b,c) values (10 + @i, 'loop', 0)
  set @i = @i + 1
end
if @i = 3
  insert into t (a,b,c) values (20, 'if', 0)
else
  insert into t (a,b,c) values (30, 'else', 0)
begin try
  select * from no_such_table
end try
begin catch
  insert into t (a,b,c) values (40, 'catch', 0)
end catch");
            var rows = SqlTests.Rows(db, "select a from t where a >= 10 order by a");
            Assert.Equal(new[] { 10, 11, 12, 20, 40 }, rows.Select(r => Convert.ToInt32(r[0])));
        }

        [Fact]
        public void ReturnAndBreak_PassThroughTryAndWhile()
        {
            var db = SqlTests.Sample();
            // RETURN inside TRY ends the whole batch, so neither the CATCH insert (40) nor the
            // later insert (50) may run.
            SqlTests.Rows(db, @"begin try
  return
end try
begin catch
  insert into t (a,b,c) values (40, 'catch', 0)
end catch
insert into t (a,b,c) values (50, 'after', 0)");
            // BREAK inside TRY must leave the loop without entering CATCH (70) and before the body
            // insert (81).
            SqlTests.Rows(db, @"declare @i int
set @i = 0
while @i < 3
begin
  set @i = @i + 1
  begin try
    break
  end try
  begin catch
    insert into t (a,b,c) values (70, 'catch', 0)
  end catch
  insert into t (a,b,c) values (80 + @i, 'body', 0)
end");
            SqlTests.Rows(db, @"while 1 = 1
begin
  return
end
insert into t (a,b,c) values (60, 'after', 0)");
            // The sample rows have a of 1 to 3, so any row with a of 40 or more could only come
            // from a statement that should not have run.
            Assert.Empty(SqlTests.Rows(db, "select a from t where a >= 40"));
        }

        [Fact]
        public void Procedure_WithCreateClusteredIndex_Runs()
        {
            var db = SqlTests.Sample();
            SqlTests.Rows(db, "create procedure p as create clustered index ix on t (a)");
            SqlTests.Rows(db, "exec p");
            Assert.Equal(new[] { 1, 2, 3 }, SqlTests.Rows(db, "select a from t order by a").Select(r => Convert.ToInt32(r[0])));
        }

        [Fact]
        public void ViewProcedureAndFunction()
        {
            var db = SqlTests.Sample();
            SqlTests.Rows(db, "create view v as select a, b from t where a > 1");
            Assert.Equal(2, SqlTests.Rows(db, "select * from v").Length);
            SqlTests.Rows(db, "create procedure p @x int as select b from t where a = @x");
            Assert.Equal("two", SqlTests.Rows(db, "exec p 2")[0][0]);
            SqlTests.Rows(db, "create function dbl(@x int) returns int as begin return @x * 2 end");
            // dbl(2) is 4, so only the row with a = 2 matches.
            var doubled = SqlTests.Rows(db, "select b, dbl(a) as d from t where dbl(a) = 4");
            Assert.Equal(new object[] { "two", 4 }, new object[] { doubled.Single()[0], Convert.ToInt32(doubled[0][1]) });
            SqlTests.Rows(db, "drop view v");
            string err;
            // Dropping the view should make this query report an error through err.
            db.execute("select * from v", new System.Collections.Concurrent.ConcurrentDictionary<string, ImpVar>(), out err);
            Assert.False(string.IsNullOrEmpty(err));
        }
    }
}
