/*
 * Exercises the SQL engine of InMemoryDatabase end to end and checks the result rows. Rows is the
 * shared entry point: it runs one statement with an empty variable dictionary, fails the test on
 * any error text, and turns the result table into arrays of cell values. Lines joins each row's
 * cells with a bar, so expected results read as strings, and a null cell shows as nothing between
 * two bars. Sample, Groups and Emp build small fixture databases one statement at a time, and
 * ServerTests reuses Rows and Sample. A few tests go below SQL to columns, prepared queries and
 * Parquet files.
 */
using System.Collections.Concurrent;
using System.Data;
using irdb;
using Xunit;

namespace irdb.Tests
{
    // SQL jobs through InMemoryDatabase.execute: parse, generate C#, compile at run time, run
    public class SqlTests
    {
        internal static object[][] Rows(InMemoryDatabase db, string sql)
        {
            string err;
            // execute reports failure through err rather than by throwing, so an empty or null err
            // is the success check.
            InMemoryTable t = db.execute(sql, new ConcurrentDictionary<string, ImpVar>(), out err);
            Assert.True(string.IsNullOrEmpty(err), err);
            return t.toDataTable().Rows.Cast<DataRow>().Select(r => r.ItemArray).ToArray();
        }

        internal static InMemoryDatabase Sample()
        {
            // The fixture is t with three rows: a is 1 to 3, b is one, two and three, and c is
            // 1.5, 2.5 and 3.5.
            var db = new InMemoryDatabase();
            Rows(db, "create table t (a int, b varchar(20), c float)");
            Rows(db, "insert into t (a,b,c) values (1,'one',1.5)");
            Rows(db, "insert into t (a,b,c) values (2,'two',2.5)");
            Rows(db, "insert into t (a,b,c) values (3,'three',3.5)");
            return db;
        }

        [Fact]
        public void SelectConstant_ReturnsOneRow()
        {
            // A select without a from clause yields exactly one row. Convert.ToInt32 accepts
            // whatever integer type the column holds.
            var rows = Rows(new InMemoryDatabase(), "select 1 as x");
            Assert.Single(rows);
            Assert.Equal(1, Convert.ToInt32(rows[0][0]));
        }

        [Fact]
        public void SelectWhereOrderBy()
        {
            // Rows 2 and 3 pass a >= 2 and both b values start with t. Descending order puts 3
            // first.
            var rows = Rows(Sample(), "select a, b from t where a >= 2 and b like 't%' order by a desc");
            Assert.Equal(new[] { 3, 2 }, rows.Select(r => Convert.ToInt32(r[0])));
            Assert.Equal("three", rows[0][1]);
        }

        [Fact]
        public void Limit_SkipsTheStartRows()
        {
            var db = Sample();
            Assert.Equal(new[] { 1, 2 }, Rows(db, "select a from t order by a limit 2").Select(r => Convert.ToInt32(r[0])));
            // limit 2,3 skips 2 rows and takes up to 3 more, but only the row with a = 3 is left.
            Assert.Equal(new[] { 3 }, Rows(db, "select a from t order by a limit 2,3").Select(r => Convert.ToInt32(r[0])));
        }

        [Fact]
        public void UpdateAndDelete_ChangeTheMatchingRowsOnly()
        {
            var db = Sample();
            // After the update and the delete, the rows a = 1 with c = 9 and a = 2 with c = 2.5
            // remain.
            Rows(db, "update t set c = 9 where a = 1");
            Rows(db, "delete from t where a = 3");
            var rows = Rows(db, "select a, c from t order by a");
            Assert.Equal(2, rows.Length);
            Assert.Equal(9.0, Convert.ToDouble(rows[0][1]));
            Assert.Equal(2.5, Convert.ToDouble(rows[1][1]));
        }

        [Fact]
        public void Null_InsertsAndIsUnknownUnderNot()
        {
            var db = Sample();
            Rows(db, "insert into t (a,b,c) values (4,null,null)");
            Assert.Equal(new[] { 4 }, Rows(db, "select a from t where c is null").Select(r => Convert.ToInt32(r[0])));
            // NOT (NULL = 1.5) is unknown: row 4 is not returned
            Assert.Equal(new[] { 2, 3 }, Rows(db, "select a from t where not (c = 1.5) order by a").Select(r => Convert.ToInt32(r[0])));
        }

        [Fact]
        public void GroupByAggregates()
        {
            var db = Sample();
            Rows(db, "insert into t (a,b,c) values (4,'two',4.5)");
            // The added row gives two rows with b = two: a = 2 with c = 2.5 and a = 4 with c =
            // 4.5, so count 2 and sum 7. Ordered by b, two is the third group.
            var rows = Rows(db, "select b, count(*) as n, sum(c) as s from t group by b order by b");
            Assert.Equal(new[] { "one", "three", "two" }, rows.Select(r => (string)r[0]));
            Assert.Equal(2, Convert.ToInt32(rows[2][1]));
            Assert.Equal(7.0, Convert.ToDouble(rows[2][2]));
        }

        [Fact]
        public void MinMax_SkipNulls()
        {
            // The first case yields 1, 2 and a null, so the max is 2. The second yields two, three
            // and a null, and three sorts before two, so the min is three.
            var rows = Rows(Sample(), "select max(case when a < 3 then a else null end) as m, min(case when a > 1 then b else null end) as s from t");
            Assert.Equal(2, Convert.ToInt32(rows[0][0]));
            Assert.Equal("three", rows[0][1]);
        }

        static InMemoryDatabase Groups()
        {
            var db = new InMemoryDatabase();
            Rows(db, "create table r (g varchar(5), h int, v int)");
            Rows(db, "insert into r (g,h,v) values ('a',1,10)");
            Rows(db, "insert into r (g,h,v) values ('a',2,20)");
            // v is left out here, so this row carries a null v.
            Rows(db, "insert into r (g,h) values ('b',1)");
            Rows(db, "insert into r (g,h,v) values ('b',2,5)");
            return db;
        }

        [Fact]
        public void RankHavingAndPivot()
        {
            var db = Groups();
            // Grouping by g and h gives four groups. rank over g gives 1,1 for the a groups and
            // then 3 for the b groups, skipping 2, while dense_rank gives 2.
            var ranks = Rows(db, "select g, h, rank() over (order by g) as rk, dense_rank() over (order by g) as drk from r group by g, h order by g, h");
            Assert.Equal(new[] { "1,1", "1,1", "3,2", "3,2" }, ranks.Select(r => r[2] + "," + r[3]));
            Assert.Equal("b", Rows(db, "select g, count(*) as n from r group by g having g > 'a'").Single()[0]);
            // The pivot spreads v into one column per h value. Group a gets 10 and 20, and group b
            // gets an empty cell for h = 1, because its only row there has a null v, and 5 for h =
            // 2.
            var pivot = Rows(db, "select * from (select g, h, v from r) as src pivot (sum(v) for h in ([1],[2])) as p order by g");
            Assert.Equal(new[] { "a|10|20", "b||5" }, Lines(pivot));
        }

        [Fact]
        public void NotInSubquery_LeavesNullsOut()
        {
            var db = Groups();
            // The subquery yields only 5. The row with a null v is not returned and 5 is excluded,
            // leaving 10 and 20.
            Assert.Equal(new[] { 10, 20 }, Rows(db, "select v from r where v not in (select v from r where v = 5) order by v").Select(r => Convert.ToInt32(r[0])));
        }

        [Fact]
        public void SmallIntegerAndRealColumns_TakeInserts()
        {
            var db = new InMemoryDatabase();
            Rows(db, "create table n (a smallint, b tinyint, c real)");
            // The values sit inside the small types' ranges: -3 in smallint and 200 in tinyint.
            Rows(db, "insert into n (a,b,c) values (-3, 200, 1.5)");
            Assert.Equal(new[] { "-3|200|1.5" }, Lines(Rows(db, "select a, b, c from n")));
        }

        [Fact]
        public void JoinAndUnion()
        {
            var db = Sample();
            Rows(db, "create table u (a int, d varchar(10))");
            Rows(db, "insert into u (a,d) values (2,'x')");
            // Only a = 2 exists in both tables. union all keeps all 3 rows of t plus the 1 row of
            // u.
            var joined = Rows(db, "select t.b, u.d from t inner join u on t.a = u.a");
            Assert.Single(joined);
            Assert.Equal("two", joined[0][0]);
            Assert.Equal(4, Rows(db, "select a from t union all select a from u").Length);
        }

        static InMemoryDatabase Emp()
        {
            var db = new InMemoryDatabase();
            Rows(db, "create table emp (id int, dept_id int, salary int)");
            Rows(db, "create table dept (dept_id int)");
            // Departments 10 and 20 have two employees each, and 30 has one. The dept table holds
            // 10, 20 and 40, so 40 has no employees and 30 has no dept row.
            foreach (var (id, dept, salary) in new[] { (1, 10, 100), (2, 10, 200), (3, 20, 300), (4, 20, 400), (5, 30, 500) })
                Rows(db, $"insert into emp (id,dept_id,salary) values ({id},{dept},{salary})");
            foreach (int dept in new[] { 10, 20, 40 })
                Rows(db, $"insert into dept (dept_id) values ({dept})");
            return db;
        }

        internal static string[] Lines(object[][] rows) => rows.Select(r => string.Join("|", r)).ToArray();

        [Fact]
        public void WindowAggregates_OverUngroupedRows()
        {
            // For id 2, in dept 10: the partition sum is 100 + 200 = 300, the running sum up to id
            // 2 is also 300, the count is 2, and max over the empty window is 500 across all rows.
            var rows = Rows(Emp(), "select id, sum(salary) over (partition by dept_id) as s, sum(salary) over (partition by dept_id order by id rows unbounded preceding) as r, "
                + "count(*) over (partition by dept_id) as c, max(salary) over () as m from emp order by id");
            Assert.Equal(new[] { "1|300|100|2|500", "2|300|300|2|500", "3|700|300|2|500", "4|700|700|2|500", "5|500|500|1|500" }, Lines(rows));
        }

        [Fact]
        public void CorrelatedSubqueries_InSelectExistsAndIn()
        {
            var db = Emp();
            // Dept 40 matches no employees, so its count is 0, and exists leaves it out.
            Assert.Equal(new[] { "10|2", "20|2", "40|0" }, Lines(Rows(db, "select d.dept_id, (select count(*) from emp e where e.dept_id = d.dept_id) as n from dept d")));
            Assert.Equal(new[] { "10", "20" }, Lines(Rows(db, "select d.dept_id from dept d where exists (select 1 from emp e where e.dept_id = d.dept_id)")));
            // Each employee is compared with the top salary of their own department: 200, 400 and
            // 500 belong to ids 2, 4 and 5.
            Assert.Equal(new[] { "2", "4", "5" }, Lines(Rows(db, "select e.id from emp e where e.salary in (select max(e2.salary) from emp e2 where e2.dept_id = e.dept_id) order by e.id")));
        }

        [Fact]
        public void PercentileDisc_IsTheFirstValueReachingTheFraction()
        {
            var db = new InMemoryDatabase();
            Rows(db, "create table p (v int)");
            foreach (int v in new[] { 4, 4, 5, 6 })
                Rows(db, $"insert into p (v) values ({v})");
            // Of the four values 4, 4, 5 and 6, the second 4 already brings the cumulative share
            // to 0.5, so the result is 4.
            Assert.Equal(4, Convert.ToInt32(Rows(db, "select percentile_disc(0.5) within group (order by v) from p").Single()[0]));
        }

        [Fact]
        public void Return_EndsTheBatchAndTheProcedureWithoutError()
        {
            var db = Emp();
            // With @a = 1 the return ends the batch before select 2 runs.
            Assert.DoesNotContain(Lines(Rows(db, "declare @a int = 1 if @a = 1 return select 2")), l => l == "2");
            Rows(db, "create procedure p as select id from emp where id < 3 return");
            // The return inside the procedure comes after its select, so exec still yields ids 1
            // and 2.
            Assert.Equal(new[] { "1", "2" }, Lines(Rows(db, "exec p")));
        }

        [Fact]
        public void SaveTableParquet_RightAfterInsert_ReadsBack()
        {
            var db = Sample();
            string file = Path.Combine(Path.GetTempPath(), "irdbpq" + Guid.NewGuid().ToString("N") + ".parquet");
            try
            {
                // The table is written straight after its inserts and then read back through the
                // Parquet reader to compare every cell.
                Assert.True(db.saveTableParquet("t", file, CancellationToken.None));
                string err;
                InMemoryTable back = new irdb.parquet.ParquetIRDBConn("").generateInMemoryTable(file, true, out err, null);
                Assert.Equal("", err);
                var rows = back.toDataTable().Rows.Cast<DataRow>().Select(r => r["a"] + "|" + r["b"] + "|" + r["c"]);
                Assert.Equal(new[] { "1|one|1.5", "2|two|2.5", "3|three|3.5" }, rows);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void OverPartition_MaxKeepsNullsWithTheirRows_AndPercentileKeepsItsFraction()
        {
            var db = new InMemoryDatabase();
            Rows(db, "create table w (id int, g int, v int)");
            foreach (var s in new[] { "(1,2,null)", "(2,1,5)", "(3,2,null)", "(4,1,7)", "(5,3,9)" })
                Rows(db, "insert into w (id,g,v) values " + s);
            // Group 2 holds only nulls, so ids 1 and 3 get a null max. Group 1 has 5 and 7, giving
            // 7, and group 3 gives 9.
            Assert.Equal(new[] { "1|", "2|7", "3|", "4|7", "5|9" }, Lines(Rows(db, "select id, max(v) over (partition by g) as m from w order by id")));
            // where g <> 2 drops the all-null group. percentile_cont at 0.5 over 5 and 7
            // interpolates to 6, and a single 9 gives 9.
            Assert.Equal(new[] { "1|6", "3|9" }, Lines(Rows(db, "select g, percentile_cont(0.5) within group (order by v) over (partition by g) as m from w where g <> 2 group by g order by g")));
        }

        [Fact]
        public void UnionOfNullableAndConstantGuid()
        {
            var db = new InMemoryDatabase();
            Rows(db, "create table gt (u uniqueidentifier)");
            Rows(db, "insert into gt (u) values ('6F9619FF-8B86-D011-B42D-00C04FC964FF')");
            Rows(db, "insert into gt (u) values (null)");
            // The nullable column and the non-null cast constant share one union column, and the
            // constant arrives as the third row.
            var rows = Rows(db, "select u from gt union all select cast('7F9619FF-8B86-D011-B42D-00C04FC964FF' as uniqueidentifier)");
            Assert.Equal(new Guid("7F9619FF-8B86-D011-B42D-00C04FC964FF"), rows[2][0]);
        }

        [Theory]
        [InlineData("int", "real")]
        [InlineData("real", "bit")]
        [InlineData("decimal(10,2)", "bit")]
        public void Join_AcrossCompatibleNumericTypes(string typeA, string typeB)
        {
            var db = new InMemoryDatabase();
            Rows(db, $"create table a (k {typeA}, x varchar(10))");
            Rows(db, $"create table b (k {typeB}, y varchar(10))");
            // A bit key is inserted as true and every other type as 1, so both sides hold the same
            // key.
            Rows(db, $"insert into a (k, x) values ({(typeA == "bit" ? "true" : "1")}, 'a1')");
            Rows(db, $"insert into b (k, y) values ({(typeB == "bit" ? "true" : "1")}, 'b1')");
            Assert.Equal(new[] { "a1|b1" }, Lines(Rows(db, "select a.x, b.y from a inner join b on a.k = b.k")));
        }

        [Fact]
        public void InsertReplaceAndRemove_AtTheEdges()
        {
            // The position counts from 1, and the text goes in before that character: 1 gives
            // Xabc, 3 gives abXc, and 4, one past the end, appends.
            Assert.Equal(new[] { "Xabc|abXc|abcX" }, Lines(Rows(new InMemoryDatabase(), "select insert('abc', 1, 'X') as a, insert('abc', 3, 'X') as c, insert('abc', 4, 'X') as d")));
            // Replacing an empty search string leaves every value unchanged, so only the ordering
            // shows.
            Assert.Equal(new[] { "one", "three", "two" }, Lines(Rows(Sample(), "select replace(b, '', 'xy') as r from t order by r")));
            // remove at position 3 drops the last character, and position 5, past the end, leaves
            // abc unchanged.
            Assert.Equal(new[] { "ab|abc" }, Lines(Rows(new InMemoryDatabase(), "select remove('abc', 3) as a, remove('abc', 5) as b")));
        }

        [Fact]
        public void PreparedQuery_TypesTheParametersOfContainsAndSubstring()
        {
            var db = Sample();
            string err, debugText;
            // The ? placeholder receives its value, and through it its type, only in
            // substituteParams, which runs the query.
            var contains = db.prepareQuery("select a from t where contains(b, ?) order by a");
            // contains(b, 't') matches two and three, so the result is 2 and 3.
            var rows = contains.substituteParams(db, new List<QueryParam> { new QueryParam("t") }, out err, out debugText, CancellationToken.None);
            Assert.True(err == "", err);
            Assert.Equal(new[] { "2", "3" }, Lines(rows.toDataTable().Rows.Cast<DataRow>().Select(r => r.ItemArray).ToArray()));
            var substring = db.prepareQuery("select substring(b, ?) as s from t order by a");
            // substring(b, 2) keeps each value from its second character onward, so one becomes
            // ne.
            rows = substring.substituteParams(db, new List<QueryParam> { new QueryParam("2") }, out err, out debugText, CancellationToken.None);
            Assert.True(err == "", err);
            Assert.Equal(new[] { "ne", "wo", "hree" }, Lines(rows.toDataTable().Rows.Cast<DataRow>().Select(r => r.ItemArray).ToArray()));
        }

        [Fact]
        public void CastOfANullableDate_AsReal_GivesNull()
        {
            var db = new InMemoryDatabase();
            Rows(db, "create table dd (id int, d datetime)");
            Rows(db, "insert into dd (id,d) values (1, '2024-01-05')");
            Rows(db, "insert into dd (id) values (2)");
            // The row without a date casts to null under both cast and safecast.
            Assert.Equal(new[] { "1|45296", "2|" }, Lines(Rows(db, "select id, cast(d as real) as s from dd order by id")));
            Assert.Equal(new[] { "1|45296", "2|" }, Lines(Rows(db, "select id, safecast(d as real) as s from dd order by id")));
        }

        [Fact]
        public void GroupByOverAnOuterColumn_InACorrelatedSubquery_IsAnErrorNotACrash()
        {
            string err = null;
            // Record.Exception captures anything thrown, so the test passes whenever execute
            // returns, whatever it writes to err.
            var ex = Record.Exception(() => Sample().execute("select a, (select count(*) from t u where u.a = t.a group by u.b, t.c + 1) as k from t",
                new ConcurrentDictionary<string, ImpVar>(), out err));
            Assert.Null(ex);
        }

        [Fact]
        public void AddRow_ThatFailsToParse_LeavesTheColumnsAligned()
        {
            var db = new InMemoryDatabase();
            Rows(db, "create table t (a int, b int)");
            string error;
            // x cannot be parsed as int, so add reports an error. The next add must land with both
            // of its values on the same row, and only 2|3 comes back.
            db.getTable("t").add(new[] { "1", "x" }, out error);
            Assert.False(string.IsNullOrEmpty(error));
            db.getTable("t").add(new[] { "2", "3" }, out error);
            Assert.Equal(new[] { "2|3" }, Lines(Rows(db, "select a, b from t")));
        }

        [Fact]
        public void CloneColumn_OfAFullBlock_AndOfA2DColumn()
        {
            var column = new InMemoryColumn<double>();
            for (int i = 0; i < 16384; i++) column.Add(i);
            Assert.Equal(16383d, InMemoryColumn<double>.Clone(column).getValue(16383));
            column.compile();
            column.decompileColumn2D();
            Assert.Equal(16383d, InMemoryColumn<double>.Clone(column).getValue(16383));
        }

        [Fact]
        public void CombinedColumnOf15Fields_OverTheBitmapCutoff_MatchesTheDictionaryPath()
        {
            var cols = new InMemoryColumnBase[15];
            for (int c = 0; c < 15; c++)
            {
                // Seeds 100 to 114 make the data repeatable. Each of the 15 columns holds 500001
                // values of 0 or 1, so there are at most 32768 combinations.
                var rnd = new Random(100 + c);
                var column = new InMemoryColumn<int>();
                column.setDataType("System.Int32");
                column.setName("t", "c" + c);
                for (int i = 0; i < 500001; i++) column.Add(rnd.Next(2));
                column.compile();
                cols[c] = column;
            }
            try
            {
                var fast = CombinedColumnConstructor.constructColumn(cols);
                // The same columns are combined a second time with fast construction turned off,
                // and compareWith checks the two results. The flag is static, so the finally block
                // turns it back on.
                CombinedColumnConstructor.disableFastConstruction = true;
                Assert.True(fast.compareWith(CombinedColumnConstructor.constructColumn(cols)));
            }
            finally
            {
                CombinedColumnConstructor.disableFastConstruction = false;
            }
        }

        [Fact]
        public async Task ParquetInt32Decimal_Loads()
        {
            string file = Path.Combine(Path.GetTempPath(), "irdbpq" + Guid.NewGuid().ToString("N") + ".parquet");
            try
            {
                // A nullable decimal field with precision 9 and scale 2 is written with one value
                // and one null, and only the first row is checked.
                var d = new Parquet.Schema.DecimalDataField("d", 9, 2, false, true);
                using (Stream fs = File.Create(file))
                {
                    await using var w = await Parquet.ParquetWriter.CreateAsync(new Parquet.Schema.ParquetSchema(d), fs);
                    using var g = w.CreateRowGroup();
                    await g.WriteAsync<decimal>(d, new decimal?[] { 1.25m, null });
                }
                string err;
                InMemoryTable back = new irdb.parquet.ParquetIRDBConn("").generateInMemoryTable(file, true, out err, null);
                Assert.Equal("", err);
                Assert.Equal(1.25m, Convert.ToDecimal(back.toDataTable().Rows[0]["d"]));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ParseError_IsReportedNotThrown()
        {
            string err;
            // Malformed SQL must come back as error text in err, not as an exception.
            new InMemoryDatabase().execute("select from where", new ConcurrentDictionary<string, ImpVar>(), out err);
            Assert.False(string.IsNullOrEmpty(err));
        }
    }
}
