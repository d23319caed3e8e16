/*
 * Models a window (OVER) clause of a query and evaluates it against an in-memory partial result.
 * The add and set methods collect partition-by, partition-without and order-by entries. Companion
 * methods compile, clone, print and rewrite those lists alongside the rest of the query.
 * setupOrderByPositions is the evaluation entry point: it copies the key columns and the value
 * column into a work table, adds an identity column and sorts. evaluateOverClause then picks
 * integer widths for the sort keys, and evaluateOverClause2 computes SUM, RANK, DENSE_RANK, MIN or
 * MAX per partition and restores the original row order before the result replaces the value
 * column by name.
 */
namespace irdb {
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    /// <summary>
    /// Holds one window clause: the operation, the rows range, and three expression lists. The
    /// lists are private, so any change to them goes through the add, clone, substitution and
    /// simplification methods of this class.
    /// </summary>
    public class OverClause
    {
        // OVERROWSRANGE 
        public OverRowsRange range;
        /// <summary>
        /// Chooses which GROUP BY expressions setupOrderByPositions adds to the partitions of an
        /// aggregative query. EXPRESSION adds those not listed in partitionWithout, FIRST skips the
        /// first one, LAST skips the last one, and NONE adds none. Adding a partition-without
        /// expression switches it to EXPRESSION.
        /// </summary>
        public PartitionWithoutOp withoutOp;
        /// <summary>
        /// Operation applied per partition. A new clause sums unless setOverOp, Clone or
        /// GenerateSimplifiedAgg gives it another value; evaluateOverClause2 has branches only for
        /// SUM, RANK, DENSE_RANK, MAX and MIN.
        /// </summary>
        public OverOp op = OverOp.SUM;

        /// <summary>
        /// GROUP BY expressions to leave out when withoutOp is EXPRESSION. They are matched against
        /// group-by expressions by their ToString text, ignoring case.
        /// </summary>
        List<Expression> partitionWithout = new List<Expression>();

        /// <summary>
        /// Explicit PARTITION BY expressions, kept free of case-insensitive text duplicates by
        /// addPartitionField. At evaluation each one must match a select-list column.
        /// </summary>
        List<Expression> partitionby = new List<Expression>();
        /// <summary>
        /// ORDER BY entries in the order given, with duplicates allowed. setupOrderByPositions
        /// writes each entry's colPosition in the work table in place.
        /// </summary>
        List<OrderField> orderby = new List<OrderField>();

        /// <summary>
        /// Registers every partition-by and order-by expression in aggExps so the query computes
        /// them along with its other aggregate expressions. Keys that already exist are left
        /// untouched. Partition expressions go in with AggOp.NONE, while order fields keep their
        /// own aggregate op. partitionWithout expressions are not registered.
        /// </summary>
        public void compileOverAggExpressions(Dictionary<string, AggExpression> aggExps)
        {
            foreach (Expression e in partitionby)
            {
                string exp = e.ToString();
                if (!aggExps.ContainsKey(exp))
                {
                    aggExps.Add(exp, new AggExpression(AggOp.NONE, e));
                }
            }

            foreach (OrderField orderf in orderby)
            {
                // Order fields are keyed by their select column's ExpString, whereas partition
                // expressions above are keyed by ToString.
                string exp = orderf.field.ExpString();
                if (!aggExps.ContainsKey(exp))
                {
                    aggExps.Add(exp, new AggExpression(orderf.field.getAggOp(), orderf.field.getExpression()));
                }
            }
        }

        /// <summary>
        /// Passes the alias mapping to every partition-by expression and order field;
        /// partitionWithout entries are not updated.
        /// </summary>
        public void resetQFTable(string aliasToAlias)
        {
            foreach (Expression qf in partitionby)
            {
                qf.resetQFTable(aliasToAlias);
            }
            foreach (OrderField orderf in orderby)
            {
                orderf.resetQFTable(aliasToAlias);
            }
        }

        /// <summary>
        /// Duplicates are dropped by text, so adding 'a.x' after 'A.X' leaves a single entry.
        /// </summary>
        public void addPartitionField(Expression newGroup)
        {
            addExpToList(newGroup, partitionby);
        }

        /// <summary>
        /// Adding any expression switches withoutOp to EXPRESSION, overriding an earlier FIRST or
        /// LAST.
        /// </summary>
        public void addPartitionWithout(Expression newGroup)
        {
            withoutOp = PartitionWithoutOp.EXPRESSION;
            addExpToList(newGroup, partitionWithout);
        }

        public void setPartitionWithoutOp(PartitionWithoutOp withoutOp)
        {
            this.withoutOp = withoutOp;
        }

        /// <summary>
        /// Linear scan comparing ToString text ordinally and ignoring case. The first expression
        /// with a given text is kept and any later one is ignored.
        /// </summary>
        private void addExpToList(Expression newExpression, List<Expression> listExp)
        {
            string newe = newExpression.ToString();
            foreach (Expression e in listExp)
            {
                if (string.Compare(newe, e.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                    return;
            }
            listExp.Add(newExpression);
        }

        /// <summary>
        /// Unlike the partition lists, order fields are appended without a duplicate check.
        /// colPosition stays unset until setupOrderByPositions assigns it.
        /// </summary>
        public void addOrderField(SelectColumn fieldName, OrderDir dir)
        {
            OrderField order = new OrderField();
            order.field = fieldName;
            order.dir = dir;
            orderby.Add(order);
        }

        public void setOverOp(OverOp op)
        {
            this.op = op;
        }

        public void setRowsRange(OverRowsRange range)
        {
            this.range = range;
        }

        /// <summary>
        /// Deep copy: each expression and order field is cloned, so rewriting the copy's lists
        /// leaves the source unchanged. A null source yields null.
        /// </summary>
        public static OverClause Clone(OverClause source)
        {
            if (source == null)
                return null;

            OverClause over = new OverClause();
            over.op = source.op;
            over.range = source.range;
            over.withoutOp = source.withoutOp;
            foreach (Expression e in source.partitionby)
            {
                over.partitionby.Add(Expression.Clone(e));
            }
            foreach (Expression e in source.partitionWithout)
            {
                over.partitionWithout.Add(Expression.Clone(e));
            }
            foreach (OrderField order in source.orderby)
            {
                over.orderby.Add(OrderField.Clone(order));
            }
            return over;
        }

    /// <summary>
    /// Builds the clause text in a fixed order: OVER (, the partition-without part, PARTITION BY,
    /// ORDER BY, the rows range, then ). For example, partitions a and b with one order field print
    /// ' OVER ( PARTITION BY a,b ORDER BY ' followed by the field's own text and ' )'. Only the
    /// ROWS UNBOUNDED PRECEDING range is printed; any other range adds nothing.
    /// </summary>
    public override string ToString()
    {
        string ret = " OVER (";            
        // Handle the WITHOUT part if it exists.
        if (withoutOp != PartitionWithoutOp.NONE)
        {
            ret += " PARTITION WITHOUT ";
            // Only the EXPRESSION form lists expressions; FIRST and LAST print a keyword in their
            // place, and the list stays unprinted.
            if (withoutOp == PartitionWithoutOp.EXPRESSION)
            {
                int i = 0;
                foreach (Expression e in partitionWithout)
                {
                    if (i > 0)
                        ret += ",";
                    ret += e.ToString();
                    i++;
                }
            } else if (withoutOp == PartitionWithoutOp.FIRST)
            {
                ret += " FIRST ";
            } else if (withoutOp == PartitionWithoutOp.LAST)
            {
                ret += " LAST ";
            }
                
        }
        if (partitionby.Count > 0)
        {
            ret += " PARTITION BY ";
            int i = 0;
            foreach (Expression e in partitionby)
            {
                if (i > 0)
                    ret += ",";
                ret += e.ToString();
                i++;
            }
        }

        if (orderby.Count > 0)
        {
            int i = 0;
            string orderByStr = " ORDER BY ";
                
            foreach (OrderField order in orderby)
            {
                if (i > 0)
                    orderByStr += ",";
                orderByStr += order.ToString();
                i++;
            }
            ret += orderByStr;
        }
        string range = "";
        if (this.range == OverRowsRange.ROWS_UNBOUNDED_PRECEDING)
            range = " ROWS UNBOUNDED PRECEDING ";
        ret += range;
        ret += " )";
        return ret;
    }

        // The idea here is that before we can apply our over clause operation on the table, all of the parititon by and order by
        // fields need to exist on the table already
        // Also, all columns in the partial result need to be cloned to be in the work table
        public bool setupOrderByPositions(InMemoryDatabase db, InMemoryQuery query, InMemoryTable partialResults, int workColumnPositionPartial, out string errors)
        {
            // Returns true after replacing the column at workColumnPositionPartial in
            // partialResults with its window result. On failure it returns false with a message in
            // errors. The work table's columns are laid out in this order: partition columns, then
            // newly cloned order-by columns, then the value column, then the identity column.
            // Every colPosition set here points into that layout.
            errors = "";
            int workingColumnPosition;
            InMemoryTable workTable;
            List<OrderField> assignOrderbyPositionsOrder;
            List<OrderField> sortingOrder;
            List<Expression> partitionbyTotalList;
            InMemoryColumnBase idCol;
            int idColPos;
            InMemoryColumn<int> idColBefore;
            int identityColPosition;
            double grandMult;
            object grandValues;
            double rvsMult;
            object rowValues;
            InMemoryColumnBase outputColumn;
            workingColumnPosition = 0;
            workTable = new InMemoryTable();
            assignOrderbyPositionsOrder = new List<OrderField>();
            sortingOrder = new List<OrderField>();
            partitionbyTotalList = new List<Expression>();
            // partitionbyTotalList starts as a copy of the explicit partitions, so the group-by
            // additions below never grow partitionby itself.
            foreach (Expression e in partitionby)
            {
                partitionbyTotalList.Add(e);
            }
            // Only aggregative queries fold GROUP BY expressions into the partitions. With GROUP
            // BY a,b,c, FIRST adds b and c, LAST adds a and b, and EXPRESSION with WITHOUT b adds
            // a and c. Each addition goes after the explicit PARTITION BY entries.
            if (query.isAggregative())
            {
                if (withoutOp != PartitionWithoutOp.NONE)
                {
                    if (withoutOp == PartitionWithoutOp.EXPRESSION)
                    {
                        foreach (Expression e1 in query.getGroupBy())
                        {
                            string expString = e1.ToString();
                            bool foundMatch = false;
                            foreach (Expression e in partitionWithout)
                            {
                                if (string.Compare(expString, e.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    foundMatch = true;
                                    break;
                                }
                            }
                            if (!foundMatch)
                            {
                                partitionbyTotalList.Add(e1);
                            }
                        }
                    }
                    else if (withoutOp == PartitionWithoutOp.FIRST)
                    {
                        // With a single group-by expression, both FIRST and LAST add nothing, so
                        // only the explicit partitions remain.
                        int i = 0;
                        foreach (Expression e1 in query.getGroupBy())
                        {
                            if (i > 0)
                                partitionbyTotalList.Add(e1);
                            i++;
                        }
                    }
                    else if (withoutOp == PartitionWithoutOp.LAST)
                    {
                        int i = 0;
                        foreach (Expression e1 in query.getGroupBy())
                        {
                            if (i < query.getGroupBy().Count() - 1)
                                partitionbyTotalList.Add(e1);
                            i++;
                        }
                    }
                }
            }
            // Each partition expression must appear in the select list, matched by text ignoring
            // case. Its query column index i is used as the column index in partialResults, and
            // that column is cloned into the work table. The new OrderField goes into
            // sortingOrder, which drives the main sort, and into assignOrderbyPositionsOrder,
            // which yields the partition keys.
            foreach(Expression e2 in partitionbyTotalList)
            {
                string expString = e2.ToString();
                int i = 0;
                bool foundMatch = false;
                foreach (SelectColumn q2 in query.getColumns())
                {
                    if (string.Compare(q2.ExpString(), expString, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        InMemoryColumnBase newBase = partialResults.getColumn(i).clone();
                        workTable.addColumn(newBase.getColumnName(), newBase.getDataType(), newBase, workingColumnPosition);
                        foundMatch = true;
                        SelectColumn sc = new SelectColumn();
                        sc.setSimpleExpression(e2);
                        OrderField field1 = new OrderField();
                        field1.field = sc;
                        field1.colPosition = workingColumnPosition;

                        sortingOrder.Add(field1);
                        assignOrderbyPositionsOrder.Add(field1);

                        workingColumnPosition++;
                        break;
                    }
                    i++;
                }

                // The first partition expression missing from the select list stops the setup, and
                // its text is named in errors.
                if (!foundMatch)
                {
                    errors = "Could not find over partition by expression " + expString + " as an element in the select list. ";
                    return false;
                }
            }

            // Each order-by field is handled in one of three ways. If it is already a partition
            // column, it is not added to sortingOrder again, since the partition sort covers it.
            // If it repeats an earlier order-by field, it reuses that clone's colPosition and is
            // appended to sortingOrder with its own direction. Otherwise the matching select
            // column is cloned into the next work column.
            foreach (OrderField field in orderby)
            {
                string expString = field.field.ExpString();
                int i = 0;
                bool foundMatch = false;
                foreach (SelectColumn q2 in query.getColumns())
                {
                    if (string.Compare(q2.ExpString(), expString, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        bool addedExisting = false;
                        // Matching is by ExpString ignoring case, so an order field written in
                        // another case still finds the partition column.
                        foreach (OrderField sortField in assignOrderbyPositionsOrder)
                        {
                            if (string.Compare(sortField.field.ExpString(), expString, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                addedExisting = true;
                                foundMatch = true;
                                break;
                            }
                        }

                        if (!addedExisting)
                        {
                            // Now try to find an existing clone of it.
                            bool cloneExisted = false;
                            foreach (OrderField sortField in sortingOrder)
                            {
                                if (string.Compare(sortField.field.ExpString(), expString, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    cloneExisted = true;
                                    foundMatch = true;
                                    field.colPosition = sortField.colPosition;
                                    sortingOrder.Add(field);
                                    break;
                                }
                            }
                            if (!cloneExisted)
                            {
                                // Uses the same query index i as the select-list match, so
                                // select-list position must equal column position in
                                // partialResults here too.
                                InMemoryColumnBase newBase = partialResults.getColumn(i).clone();
                                workTable.addColumn(newBase.getColumnName(), newBase.getDataType(), newBase, workingColumnPosition);
                                field.colPosition = workingColumnPosition;
                                foundMatch = true;

                                workingColumnPosition++;
                                sortingOrder.Add(field);
                                break;
                            }
                        }
                    }
                    i++;
                }

                // An order-by expression absent from the select list fails the setup the same way
                // as a missing partition.
                if (!foundMatch)
                {
                    errors = "Could not find OVER order by expression " + expString + " as an element in the select list. ";
                    return false;
                }
            }
            workTable.copyOverSettingsFromParent(partialResults);
            // now we clone our value column over so we can sort it and apply the over operation for a temporary result.
            // Then we switch the temporary row into the partial results.
            idCol = partialResults.getColumn(workColumnPositionPartial).clone();
            workTable.addColumn(idCol.getColumnName(),
                idCol.getDataType(),
                idCol,
                workingColumnPosition);


            // Records where the value column landed, which is where evaluateOverClause2 reads its
            // inputs. For example, with one partition column and one new order column, this is 2
            // and the identity column is 3.
            int rvsColPosition = workingColumnPosition;
            workingColumnPosition++;
                
            // We need a temporary identity column since we'll be working with the temporary order of rows in our work table. Basically,
            // once the over clause sum has been applied, we'll need to switch back the rearranged sum column into the original order.

            idColBefore = InMemoryColumn<int>.createIdentityColumn(partialResults.rowCount);
            idColBefore.setTableName(partialResults.getTableName());
            idColBefore.setName("__identity_column___xyxyxyx");
                
            workTable.addColumn(idColBefore.getColumnName(), idColBefore.getDataType(), idColBefore, workingColumnPosition);

            identityColPosition = workingColumnPosition;
            workingColumnPosition++;

            // grandMult and grandValues stay 0 and null unless the op is RANK or DENSE_RANK.
            // evaluateOverClause then takes its uint branch with a null array, which only the rank
            // branches would read.
            grandMult  = 0;
            grandValues = null;
            // For the rank ops, the sort over partitions plus order fields also returns
            // grandValues, one key per row of that full ordering, and grandMult, which selects the
            // keys' width. Rows whose neighbouring keys are equal tie. Other ops only need the
            // rows reordered.
            if (op == OverOp.RANK || op == OverOp.DENSE_RANK)
            {
                // The way rank works is that the rank for any rows that match one another is the same.

                // First we sort our table to get orders for each group of rows that's different from the existing work table.
                    string errorString = null;
                    string message = null;
                    workTable.sortTable(sortingOrder, false, out grandValues, out grandMult, out message, out errorString);
            } else
            {
                workTable.sortTable(sortingOrder);
            }
            
            rvsMult = 0;
            rowValues = null;
            outputColumn = null;
            // With partition columns, a second sort keyed on them alone yields rowValues and
            // rvsMult. evaluateOverClause2 reads rowValues[i] as the partition key of work-table
            // row i and starts a new partition wherever two neighbouring keys differ.
            if (assignOrderbyPositionsOrder.Count > 0)
            {
                // We need to sort a copy of it, since if there is no order by clause, we shouldn't lose the order of the original table
                string message;
                string errorString;
                workTable.sortTable(assignOrderbyPositionsOrder, true, out rowValues, out rvsMult, out message, out errorString);
                // rvsMult picks the key element type. Below UInt32.MaxValue the keys are cast to
                // uint[], below Int64.MaxValue to long[], and beyond that to BigInteger[]. Any
                // other array type is handled through reflection.
                if (rvsMult < UInt32.MaxValue)
                {
                    uint[] typedArray = (uint[])rowValues;
                    outputColumn = evaluateOverClause<uint>(typedArray, partialResults, workColumnPositionPartial,
                        rvsColPosition, workTable, identityColPosition, grandValues, grandMult);
                } 
                else if (rvsMult < Int64.MaxValue)
                {
                    long[] typedArray = (long[])rowValues;
                    outputColumn = evaluateOverClause<long>(typedArray, partialResults, workColumnPositionPartial, 
                        rvsColPosition, workTable, identityColPosition, grandValues, grandMult);
                } else
                {
                    if (rowValues is System.Numerics.BigInteger[]) {
                        System.Numerics.BigInteger[] typedArray = (System.Numerics.BigInteger[])rowValues;
                        outputColumn = evaluateOverClause<System.Numerics.BigInteger>(typedArray, 
                            partialResults, workColumnPositionPartial, rvsColPosition, 
                            workTable, identityColPosition, grandValues, grandMult);
                    } else {
                        // The argument array follows the parameter order of the direct calls
                        // above. GetMethod finds the public evaluateOverClause by name, and
                        // MakeGenericMethod closes it over the runtime element type of rowValues.
                        dynamic [] dynamicTypedArray = { rowValues, 
                            partialResults, workColumnPositionPartial, rvsColPosition, 
                            workTable, identityColPosition, grandValues, grandMult };
                        System.Reflection.MethodInfo method = this.GetType().GetMethod("evaluateOverClause");
                        Type[] typeArgs = { rowValues.GetType().GetElementType() };
                        MethodInfo generic = method.MakeGenericMethod( typeArgs );
                        outputColumn = (InMemoryColumnBase) generic.Invoke(this, dynamicTypedArray);
                    }
                }
            } else
            {
                // With no partitions every key keeps the default zero, so no two neighbouring rows
                // differ and the whole table forms one partition.
                uint[] typedArray = new uint[workTable.rowCount + 1];
                outputColumn = evaluateOverClause<uint>(typedArray, partialResults, 
                    workColumnPositionPartial, rvsColPosition, workTable, identityColPosition, 
                    grandValues, grandMult);
            }

            // A null column comes from a datatype the op has no case for, or from an op without a
            // branch in evaluateOverClause2.
            if (outputColumn == null)
            {
                errors = " Cannot generate over sum on that datatype";
                return false;
            }
            // The output column carries the value column's name, so replaceColumn swaps the result
            // into that same column of partialResults; this is the only write to partialResults in
            // this method.
            if (!partialResults.replaceColumn(outputColumn.getColumnName(), outputColumn, db))
            {
                errors += "Error applying new column " + outputColumn.getColumnName();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills the half-open range [start, end). When start equals end, nothing is written.
        /// </summary>
        private void setRange<T>(T[] values, int start, int end, T value)
        {
            for (int i = start; i < end; i++)
                values[i] = value;
        }

        /// <summary>
        /// Also writes the null flag at each position, so values and null flags stay paired index
        /// by index.
        /// </summary>
        private void setRange<T>(T[] values, bool[] areValuesNull, int start, int end, T value, bool isNull)
        {
            for (int i = start; i < end; i++) {
                values[i] = value;
                areValuesNull[i] = isNull;
            }
        }

        /// <summary>
        /// Casts grandValues to the array type that matches grandMult, using the same thresholds as
        /// the key dispatch in setupOrderByPositions. Everything else is forwarded unchanged to
        /// evaluateOverClause2. For SUM, MIN and MAX, grandMult is 0, so the uint branch passes a
        /// null array that is never read.
        /// </summary>
        public InMemoryColumnBase evaluateOverClause<T>(T[] rowValues, InMemoryTable partialResults, 
            int workColumnPositionPartial, int workColumnPositionWork, 
            InMemoryTable workTable, int identityColumnPosition, object grandValues, double grandMult) where T : IEquatable<T>
        {
            // Once we figure out how to get close to a native type, we can cast it.
            if (grandMult < UInt32.MaxValue)
            {
                uint[] typedArray = (uint[])grandValues;
                return evaluateOverClause2<T, uint>(rowValues, partialResults, workColumnPositionPartial, 
                    workColumnPositionWork, workTable, identityColumnPosition, typedArray);
            }
            else if (grandMult < Int64.MaxValue)
            {
                long[] typedArray = (long[])grandValues;
                return evaluateOverClause2<T, long>(rowValues, partialResults, workColumnPositionPartial, 
                    workColumnPositionWork, workTable, identityColumnPosition, typedArray);
            } else
            {
                // Really, there's no good way to do this.
                if (grandValues is System.Numerics.BigInteger[]) { 
                    System.Numerics.BigInteger[] typedArray = (System.Numerics.BigInteger[])grandValues;
                    return evaluateOverClause2<T, System.Numerics.BigInteger>(rowValues,
                        partialResults, workColumnPositionPartial, workColumnPositionWork, 
                        workTable, identityColumnPosition, typedArray);
                } 
                else
                {
                    // Reflection fallback that closes evaluateOverClause2 over T and the runtime
                    // element type of grandValues, passing arguments in declaration order.
                    dynamic[] dynamicTypedArray = { rowValues, 
                        partialResults, workColumnPositionPartial, workColumnPositionWork, 
                        workTable, identityColumnPosition, grandValues };
                    System.Reflection.MethodInfo method = this.GetType().GetMethod("evaluateOverClause2");
                    Type[] typeArgs = { typeof(T),  grandValues.GetType().GetElementType() };
                    MethodInfo generic = method.MakeGenericMethod(typeArgs);
                    return (InMemoryColumnBase) generic.Invoke(this, dynamicTypedArray);
                }
            }
        }

        /// <summary>
        /// Computes the window result over rows in work-table order and returns it as a new column
        /// in partialResults row order, or null for an unsupported op or datatype.
        /// partitionValues[i] is the partition key of sorted row i, and grandValues[i], read only
        /// by the rank ops, is its full ordering key. Output arrays get rowCount + 1 slots, but
        /// only the first rowCount are reordered and copied into the column.
        /// </summary>
        public InMemoryColumnBase evaluateOverClause2<T, S>(T[] partitionValues, InMemoryTable partialResults, 
            int workColumnPositionPartial, int workColumnPositionWork, 
            InMemoryTable workTable, int identityColumnPosition, S[] grandValues) 
            where T : IEquatable<T>
            where S : IEquatable<S>
        {
            // workColumn is the work table's clone of the value column, already in sorted order.
            // Its base data type selects the case in each branch below.
            InMemoryColumnBase workColumn = workTable.getColumn(workColumnPositionWork);
            ExpData datatype = workColumn.getBaseExpData();
            int rowCount = partialResults.rowCount;
            InMemoryColumnBase outputColumn = null;
            InMemoryColumn<int> identityCol = (InMemoryColumn<int>) workTable.getColumn(identityColumnPosition);
            int[] sortedPos = new Int32[rowCount + 1];

            // sortedPos[i] is the identity value of sorted row i, which is the row's position in
            // partialResults. It becomes the key that reorders every output array.
            for (int i = 0; i < rowCount; i++)
            {
                sortedPos[i] = identityCol.getValue(i);
            }
            // Integer inputs are summed into long and single values into double, and the result
            // column is typed to match; decimals stay decimal. SUM output has no null flags, so
            // every result row is marked non-null. With partition keys [1,1,2] and values [3,4,5],
            // ROWS_UNBOUNDED_PRECEDING gives [3,7,5] and ENTIRE_PARTITION gives [7,7,5]. With any
            // other range the outputs stay zero.
            if (op == OverOp.SUM)
            {
                switch (datatype)
                {
                    case ExpData.BYTE:
                        InMemoryColumn<byte> byteCol = (InMemoryColumn<byte>) workColumn;
                        long byteSum = 0L;
                        long[] byteOutputValues = new long[rowCount + 1];

                        // Running total: the sum resets to zero at the first row of each new
                        // partition, and each row then gets the total up to and including itself.
                        if (range == OverRowsRange.ROWS_UNBOUNDED_PRECEDING)
                        {
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        byteSum = 0L;
                                    }
                                }

                                byteSum += byteCol.getValue(i);
                                byteOutputValues[i] = byteSum;
                            }
                        }
                        else if (range == OverRowsRange.ENTIRE_PARTITION)
                        {
                            // Whole-partition total: when the key changes, the finished total is
                            // written over rows setRangeStart up to the change. The last partition
                            // is written after the loop, so a table with one partition is filled
                            // entirely there.
                            int setRangeStart = 0;
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        setRange(byteOutputValues, setRangeStart, i, byteSum);
                                        byteSum = 0L;
                                        setRangeStart = i;
                                    }
                                }

                                byteSum += byteCol.getValue(i);
                            }
                            setRange(byteOutputValues, setRangeStart, rowCount, byteSum);
                        }
                        // Moves each row's sum from sorted order back to partialResults order
                        // before the column is built.
                        sortOutputValues(byteOutputValues, sortedPos, rowCount);
                        outputColumn = createOutputColumn(byteOutputValues, rowCount, "System.Int64");
                        break;
                    case ExpData.SHORT:
                        // Same running and whole-partition scans as the byte case, with shorts
                        // widened to long.
                        InMemoryColumn<short> shortCol = (InMemoryColumn<short>) workColumn;
                        long shortSum = 0L;
                        long[] shortOutputValues = new long[rowCount + 1];

                        if (range == OverRowsRange.ROWS_UNBOUNDED_PRECEDING)
                        {
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        shortSum = 0L;
                                    }
                                }

                                shortSum += shortCol.getValue(i);
                                shortOutputValues[i] = shortSum;
                            }
                        } else if (range == OverRowsRange.ENTIRE_PARTITION)
                        {
                            int setRangeStart = 0;
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        setRange(shortOutputValues, setRangeStart, i, shortSum);
                                        shortSum = 0L;
                                        setRangeStart = i;
                                    }
                                }

                                shortSum += shortCol.getValue(i);
                            }
                            setRange(shortOutputValues, setRangeStart, rowCount, shortSum);
                        }
                        sortOutputValues(shortOutputValues, sortedPos, rowCount);

                        outputColumn = createOutputColumn(shortOutputValues, rowCount, "System.Int64");
                        break;

                    case ExpData.INT:
                        // Same scans again; ints are widened to long, so the result column is
                        // typed System.Int64.
                        InMemoryColumn<int> intCol = (InMemoryColumn<int>) workColumn;
                        long intSum = 0L;
                        long[] intOutputValues = new long[rowCount + 1];

                        if (range == OverRowsRange.ROWS_UNBOUNDED_PRECEDING)
                        {
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        intSum = 0L;
                                    }
                                }

                                intSum += intCol.getValue(i);
                                intOutputValues[i] = intSum;
                            }
                        }
                        else if (range == OverRowsRange.ENTIRE_PARTITION)
                        {
                            int setRangeStart = 0;
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        setRange(intOutputValues, setRangeStart, i, intSum);
                                        intSum = 0L;
                                        setRangeStart = i;
                                    }
                                }

                                intSum += intCol.getValue(i);
                            }
                            setRange(intOutputValues, setRangeStart, rowCount, intSum);
                        }
                        sortOutputValues(intOutputValues, sortedPos, rowCount);
                        outputColumn = createOutputColumn(intOutputValues, rowCount, "System.Int64");
                        break;

                    case ExpData.LONG:
                        // Same scans on long values, accumulated in long.
                        InMemoryColumn<long> longCol = (InMemoryColumn<long>) workColumn;
                        long longSum = 0L;
                        long[] longOutputValues = new long[rowCount + 1];

                        if (range == OverRowsRange.ROWS_UNBOUNDED_PRECEDING)
                        {
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        longSum = 0L;
                                    }
                                }

                                longSum += longCol.getValue(i);
                                longOutputValues[i] = longSum;
                            }
                        }
                        else if (range == OverRowsRange.ENTIRE_PARTITION)
                        {
                            int setRangeStart = 0;
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        setRange(longOutputValues, setRangeStart, i, longSum);
                                        longSum = 0L;
                                        setRangeStart = i;
                                    }
                                }

                                longSum += longCol.getValue(i);
                            }
                            setRange(longOutputValues, setRangeStart, rowCount, longSum);
                        }
                        sortOutputValues(longOutputValues, sortedPos, rowCount);

                        outputColumn = createOutputColumn(longOutputValues, rowCount, "System.Int64");
                        break;

                    case ExpData.SINGLE:
                        // Single values accumulate in a double, and the result column is typed
                        // System.Double.
                        InMemoryColumn<float> floatCol = (InMemoryColumn<float>)workColumn;
                        double floatSum = 0.0;
                        double[] floatOutputValues = new double[rowCount + 1];

                        if (range == OverRowsRange.ROWS_UNBOUNDED_PRECEDING)
                        {
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        floatSum = 0.0;
                                    }
                                }

                                floatSum += floatCol.getValue(i);
                                floatOutputValues[i] = floatSum;
                            }
                        }
                        else if (range == OverRowsRange.ENTIRE_PARTITION)
                        {
                            int setRangeStart = 0;
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        setRange(floatOutputValues, setRangeStart, i, floatSum);
                                        floatSum = 0.0;
                                        setRangeStart = i;
                                    }
                                }

                                floatSum += floatCol.getValue(i);
                            }
                            setRange(floatOutputValues, setRangeStart, rowCount, floatSum);
                        }
                        sortOutputValues(floatOutputValues, sortedPos, rowCount);

                        outputColumn = createOutputColumn(floatOutputValues, rowCount, "System.Double");
                        break;

                    case ExpData.DOUBLE:
                        // Same scans on doubles, with the result typed System.Double.
                        InMemoryColumn<double> doubleCol = (InMemoryColumn<double>)workColumn;
                        double doubleSum = 0.0;
                        double[] doubleOutputValues = new double[rowCount + 1];

                        if (range == OverRowsRange.ROWS_UNBOUNDED_PRECEDING)
                        {
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        doubleSum = 0.0;
                                    }
                                }

                                doubleSum += doubleCol.getValue(i);
                                doubleOutputValues[i] = doubleSum;
                            }
                        }
                        else if (range == OverRowsRange.ENTIRE_PARTITION)
                        {
                            int setRangeStart = 0;
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        setRange(doubleOutputValues, setRangeStart, i, doubleSum);
                                        doubleSum = 0.0;
                                        setRangeStart = i;
                                    }
                                }

                                doubleSum += doubleCol.getValue(i);
                            }
                            setRange(doubleOutputValues, setRangeStart, rowCount, doubleSum);
                        }
                        sortOutputValues(doubleOutputValues, sortedPos, rowCount);
                        outputColumn = createOutputColumn(doubleOutputValues, rowCount, "System.Double");
                        break;

                    case ExpData.DECIMAL:
                        InMemoryColumn<decimal> decimalCol = (InMemoryColumn<decimal>)workColumn;
                        // decimal keeps exact decimal arithmetic; decimal addition throws
                        // OverflowException if a total leaves the decimal range.
                        decimal decSum = new decimal(0.0);
                        decimal[] decOutputValues = new decimal[rowCount + 1];

                        if (range == OverRowsRange.ROWS_UNBOUNDED_PRECEDING)
                        {
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        decSum = new Decimal(0.0);
                                    }
                                }

                                decSum += decimalCol.getValue(i);
                                decOutputValues[i] = decSum;
                            }
                        }
                        else if (range == OverRowsRange.ENTIRE_PARTITION)
                        {
                            int setRangeStart = 0;
                            for (int i = 0; i < rowCount; i++)
                            {
                                if (i > 0)
                                {
                                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                                    {
                                        setRange(decOutputValues, setRangeStart, i, decSum);
                                        decSum = new Decimal(0.0);
                                        setRangeStart = i;
                                    }
                                }

                                decSum += decimalCol.getValue(i);
                            }
                            setRange(decOutputValues, setRangeStart, rowCount, decSum);
                        }
                        sortOutputValues(decOutputValues, sortedPos, rowCount);

                        outputColumn = createOutputColumn(decOutputValues, rowCount, "System.Decimal");
                        break;

                        // Types with no case here, such as strings and dates, yield null, which
                        // the caller reports as an error.
                        default:
                            return null;
                }
            }
            else if (op == OverOp.RANK)
            {
                // Ranks restart at 1 in each partition. Within a partition, rows with equal
                // ordering keys share a rank, and after a tie the rank skips by the size of the
                // tie. Keys [10,10,20,30] in one partition give [1,1,3,4]: at i = 2 the run [0,2)
                // gets 1 and the rank becomes 1 + 2 = 3.
                int runningRank = 1;
                int[] rankSortedValues = new int[rowCount + 1];
                int prevSetRangeStart = 0;

                // The loop starts at 1 because each step compares a row with its predecessor. With
                // zero or one rows only the final setRange runs, giving a single row rank 1.
                for (int i = 1; i < rowCount; i++)
                {
                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                    {
                        setRange(rankSortedValues, prevSetRangeStart, i, runningRank);
                        runningRank = 1;
                        prevSetRangeStart = i;
                    }
                    else
                    {
                        if (!grandValues[i].Equals(grandValues[i - 1]))
                        {
                            setRange(rankSortedValues, prevSetRangeStart, i, runningRank);
                            // Advances past the whole run just written, so the rank equals one
                            // plus the number of rows before this one in the partition.
                            runningRank = runningRank + (i - prevSetRangeStart);
                            prevSetRangeStart = i;
                        }
                    }
                }
                setRange(rankSortedValues, prevSetRangeStart, rowCount, runningRank);

                sortOutputValues(rankSortedValues, sortedPos, rowCount);
                outputColumn = createOutputColumn(rankSortedValues, rowCount, "System.Int32");
            }
            else if (op == OverOp.DENSE_RANK)
            {
                // Same scan as RANK, but each new ordering key adds only one, so keys
                // [10,10,20,30] give [1,1,2,3].
                int runningRank = 1;
                int[] dRankSortedValues = new int[rowCount + 1];
                int prevSetRangeStart = 0;

                for (int i = 1; i < rowCount; i++)
                {
                    if (!partitionValues[i].Equals(partitionValues[i - 1]))
                    {
                        setRange(dRankSortedValues, prevSetRangeStart, i, runningRank);
                        runningRank = 1;
                        prevSetRangeStart = i;
                    }
                    else
                    {
                        if (!grandValues[i].Equals(grandValues[i - 1]))
                        {
                            setRange(dRankSortedValues, prevSetRangeStart, i, runningRank);
                            runningRank++;
                            prevSetRangeStart = i;
                        }
                    }
                }
                setRange(dRankSortedValues, prevSetRangeStart, rowCount, runningRank);

                sortOutputValues(dRankSortedValues, sortedPos, rowCount);
                outputColumn = createOutputColumn(dRankSortedValues, rowCount, "System.Int32");
            }
            else if (op == OverOp.MAX || op == OverOp.MIN)
            {
                // Each partition's extreme value and null flag come from getMinMax over that
                // partition's half-open row range in the sorted value column. The pair is copied
                // to every row of the partition. The result keeps the input's type rather than
                // widening it.
                switch (datatype)
                {
                    case ExpData.BYTE:
                        InMemoryColumn<byte> byteCol = (InMemoryColumn<byte>) workColumn;
                        byte byteCompare = 1;
                        bool byteIsValueNull = false;
                        Byte[] byteOutputValues = new Byte[rowCount + 1];
                        bool[] byteNullValues = new bool[rowCount + 1];
                        int byteGroupStart = 0;

                        for (int i = 1; i < rowCount; i++)
                        {
                            if (!partitionValues[i].Equals(partitionValues[i - 1]))
                            {
                                // A change of partition key closes the group [byteGroupStart, i);
                                // the last group is closed after the loop, so it is never skipped.
                                byteCompare = byteCol.getMinMax(byteGroupStart, i, op, out byteIsValueNull);
                                setRange(byteOutputValues, byteNullValues, byteGroupStart, i, byteCompare, byteIsValueNull);
                                byteGroupStart = i;
                            }
                        }
                        byteCompare = byteCol.getMinMax(byteGroupStart, rowCount, op, out byteIsValueNull);
                        setRange(byteOutputValues, byteNullValues, byteGroupStart, rowCount, byteCompare, byteIsValueNull);
                        // Values and null flags are reordered in two separate calls with the same
                        // keys, which works because sortOutputValues sorts a copy of sortedPos
                        // each time.
                        sortOutputValues(byteOutputValues, sortedPos, rowCount);
                        sortOutputValues(byteNullValues, sortedPos, rowCount);
                        outputColumn = createOutputColumn(byteOutputValues, byteNullValues, rowCount, "System.Byte");
                        break;

                    case ExpData.SHORT:
                        InMemoryColumn<short> shortCol = (InMemoryColumn<short>)workColumn;
                        short shortCompare = 1;
                        bool shortIsValueNull = false;
                        short[] shortOutputValues = new short[rowCount + 1];
                        bool[] shortNulls = new bool[rowCount + 1];
                        int shortGroupStart = 0;

                        for (int i = 1; i < rowCount; i++)
                        {
                            if (!partitionValues[i].Equals(partitionValues[i - 1]))
                            {
                                shortCompare = shortCol.getMinMax(shortGroupStart, i, op, out shortIsValueNull);
                                setRange(shortOutputValues, shortNulls, shortGroupStart, i, shortCompare, shortIsValueNull);
                                shortGroupStart = i;
                            }
                        }
                        shortCompare = shortCol.getMinMax(shortGroupStart, rowCount, op, out shortIsValueNull);
                        setRange(shortOutputValues, shortNulls, shortGroupStart, rowCount, shortCompare, shortIsValueNull);
                        sortOutputValues(shortOutputValues, sortedPos, rowCount);
                        sortOutputValues(shortNulls, sortedPos, rowCount);

                        outputColumn = createOutputColumn(shortOutputValues, shortNulls, rowCount, "System.Int16");
                        break;

                    case ExpData.INT:
                        InMemoryColumn<int> intCol = (InMemoryColumn<int>)workColumn;
                        int intCompare = 1;
                        bool intIsValueNull = false;
                        int[] intOutputValues = new int[rowCount + 1];
                        bool[] intNulls = new bool[rowCount + 1];
                        int intGroupStart = 0;

                        for (int i = 1; i < rowCount; i++)
                        {
                            if (!partitionValues[i].Equals(partitionValues[i - 1]))
                            {
                                intCompare = intCol.getMinMax(intGroupStart, i, op, out intIsValueNull);
                                setRange(intOutputValues, intNulls, intGroupStart, i, intCompare, intIsValueNull);
                                intGroupStart = i;
                            }
                        }
                        intCompare = intCol.getMinMax(intGroupStart, rowCount, op, out intIsValueNull);
                        setRange(intOutputValues, intNulls, intGroupStart, rowCount, intCompare, intIsValueNull);
                        sortOutputValues(intOutputValues, sortedPos, rowCount);
                        sortOutputValues(intNulls, sortedPos, rowCount);

                        outputColumn = createOutputColumn(intOutputValues, intNulls, rowCount, "System.Int32");
                        break;

                    case ExpData.LONG:
                        InMemoryColumn<long> longCol = (InMemoryColumn<long>)workColumn;
                        long longCompare = 1L;
                        bool longIsValueNull = false;
                        long[] longOutputValues = new long[rowCount + 1];
                        bool[] longNulls = new bool[rowCount + 1];
                        int longGroupStart = 0;

                        for (int i = 1; i < rowCount; i++)
                        {
                            if (!partitionValues[i].Equals(partitionValues[i - 1]))
                            {
                                longCompare = longCol.getMinMax(longGroupStart, i, op, out longIsValueNull);
                                setRange(longOutputValues, longNulls, longGroupStart, i, longCompare, longIsValueNull);
                                longGroupStart = i;
                            }
                        }
                        longCompare = longCol.getMinMax(longGroupStart, rowCount, op, out longIsValueNull);
                        setRange(longOutputValues, longNulls, longGroupStart, rowCount, longCompare, longIsValueNull);
                        sortOutputValues(longOutputValues, sortedPos, rowCount);
                        sortOutputValues(longNulls, sortedPos, rowCount);

                        outputColumn = createOutputColumn(longOutputValues, longNulls, rowCount, "System.Int64");
                        break;

                    case ExpData.SINGLE:
                        InMemoryColumn<float> floatCol = (InMemoryColumn<float>)workColumn;
                        float floatCompare = 1f;
                        bool floatIsValueNull = false;
                        float[] floatOutputValues = new float[rowCount + 1];
                        bool[] floatNulls = new bool[rowCount + 1];
                        int floatGroupStart = 0;

                        for (int i = 1; i < rowCount; i++)
                        {
                            if (!partitionValues[i].Equals(partitionValues[i - 1]))
                            {
                                floatCompare = floatCol.getMinMax(floatGroupStart, i, op, out floatIsValueNull);
                                setRange(floatOutputValues, floatNulls, floatGroupStart, i, floatCompare, floatIsValueNull);
                                floatGroupStart = i;
                            }
                        }
                        floatCompare = floatCol.getMinMax(floatGroupStart, rowCount, op, out floatIsValueNull);
                        setRange(floatOutputValues, floatNulls, floatGroupStart, rowCount, floatCompare, floatIsValueNull);
                        sortOutputValues(floatOutputValues, sortedPos, rowCount);
                        sortOutputValues(floatNulls, sortedPos, rowCount);

                        outputColumn = createOutputColumn(floatOutputValues, floatNulls, rowCount, "System.Single");
                        break;

                    case ExpData.DECIMAL:
                        InMemoryColumn<decimal> decCol = (InMemoryColumn<decimal>)workColumn;
                        decimal decCompare = decimal.One;
                        bool decIsValueNull = false;
                        decimal[] decOutputValues = new decimal[rowCount + 1];
                        bool[] decNulls = new bool[rowCount + 1];
                        int decGroupStart = 0;

                        for (int i = 1; i < rowCount; i++)
                        {
                            if (!partitionValues[i].Equals(partitionValues[i - 1]))
                            {
                                decCompare = decCol.getMinMax(decGroupStart, i, op, out decIsValueNull);
                                setRange(decOutputValues, decNulls, decGroupStart, i, decCompare, decIsValueNull);
                                decGroupStart = i;
                            }
                        }
                        decCompare = decCol.getMinMax(decGroupStart, rowCount, op, out decIsValueNull);
                        setRange(decOutputValues, decNulls, decGroupStart, rowCount, decCompare, decIsValueNull);
                        sortOutputValues(decOutputValues, sortedPos, rowCount);
                        sortOutputValues(decNulls, sortedPos, rowCount);

                        outputColumn = createOutputColumn(decOutputValues, decNulls, rowCount, "System.Decimal");
                        break;

                    // DATE values are stored as doubles, just like DOUBLE. Only the output type
                    // name differs, and it is chosen from datatype when the column is built.
                    case ExpData.DOUBLE:
                    case ExpData.DATE:
                        InMemoryColumn<double> doubleCol = (InMemoryColumn<double>)workColumn;
                        double doubleCompare = 1.0;
                        bool doubleIsValueNull = false;
                        double[] doubleOutputValues = new double[rowCount + 1];
                        bool[] doubleNulls = new bool[rowCount + 1];
                        int doubleGroupStart = 0;

                        for (int i = 1; i < rowCount; i++)
                        {
                            if (!partitionValues[i].Equals(partitionValues[i - 1]))
                            {
                                doubleCompare = doubleCol.getMinMax(doubleGroupStart, i, op, out doubleIsValueNull);
                                setRange(doubleOutputValues, doubleNulls, doubleGroupStart, i, doubleCompare, doubleIsValueNull);
                                doubleGroupStart = i;
                            }
                        }
                        doubleCompare = doubleCol.getMinMax(doubleGroupStart, rowCount, op, out doubleIsValueNull);
                        setRange(doubleOutputValues, doubleNulls, doubleGroupStart, rowCount, doubleCompare, doubleIsValueNull);
                        sortOutputValues(doubleOutputValues, sortedPos, rowCount);
                        sortOutputValues(doubleNulls, sortedPos, rowCount);

                        outputColumn = createOutputColumn(doubleOutputValues, doubleNulls, rowCount, datatype == ExpData.DOUBLE ? "System.Double" : "System.DateTime");
                        break;

                    case ExpData.STRING:
                        // Strings are handled for MIN and MAX only; the SUM branch has no string
                        // case.
                        InMemoryColumn<string> stringCol = (InMemoryColumn<string>)workColumn;
                        string stringCompare = null;
                        bool stringIsValueNull = false;
                        string[] stringOutputValues = new string[rowCount + 1];
                        bool[] stringNulls = new bool[rowCount + 1];
                        int stringGroupStart = 0;
                        for (int i = 1; i < rowCount; i++)
                        {
                            if (!partitionValues[i].Equals(partitionValues[i - 1]))
                            {
                                stringCompare = stringCol.getMinMax(stringGroupStart, i, op, out stringIsValueNull);
                                setRange(stringOutputValues, stringNulls, stringGroupStart, i, stringCompare, stringIsValueNull);
                                stringGroupStart = i;
                            }
                        }
                        stringCompare = stringCol.getMinMax(stringGroupStart, rowCount, op, out stringIsValueNull);
                        setRange(stringOutputValues, stringNulls, stringGroupStart, rowCount, stringCompare, stringIsValueNull);
                        sortOutputValues(stringOutputValues, sortedPos, rowCount);
                        sortOutputValues(stringNulls, sortedPos, rowCount);

                        outputColumn = createOutputColumn(stringOutputValues, stringNulls, rowCount, "System.String");
                        break;

                    default:
                        return null;
                }
            }
            else
            {
                // Any op without a branch here returns null, which the caller reports as an error.
                return null;
            }
            
            // Naming the result after the value column lets setupOrderByPositions replace that
            // column by name.
            outputColumn.setName(workColumn.getColumnName());
            return outputColumn;
        }

        /// <summary>
        /// Array.Sort with keys sorts the first noRows positions and moves outputValues along with
        /// them. The value computed for sorted row i therefore lands at index originalPos[i],
        /// provided originalPos holds each of 0 to noRows - 1 once. With originalPos [2,0,1] and
        /// values [a,b,c], the result is [b,c,a]. Sorting a clone keeps originalPos intact for the
        /// next array reordered with it.
        /// </summary>
        public void sortOutputValues<T>(T[] outputValues, int[] originalPos, int noRows) where T: IComparable<T>
        {
            Array.Sort((int[])originalPos.Clone(), outputValues, 0, noRows);
        }

        /// <summary>
        /// Copies the first noRows values into a new column with every row marked non-null, sets
        /// the type name, and compiles it. The array may be longer than noRows.
        /// </summary>
        public InMemoryColumn<T> createOutputColumn<T>(T[] outputValues, int noRows, string outputDatatype) where T: IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> outputColumn = new InMemoryColumn<T>();
            for (int i = 0; i < noRows; i++)
            {
                outputColumn.Add(outputValues[i], false);
            }
            outputColumn.setDataType(outputDatatype);
            outputColumn.compile();

            return outputColumn;
        }
        /// <summary>
        /// Same as above, but each row's null flag comes from isValueNull, which must hold at least
        /// noRows entries.
        /// </summary>
        public InMemoryColumn<T> createOutputColumn<T>(T[] outputValues, bool [] isValueNull, int noRows, string outputDatatype) where T : IComparable<T>, IEquatable<T>
        {
            InMemoryColumn<T> outputColumn = new InMemoryColumn<T>();
            for (int i = 0; i < noRows; i++)
            {
                outputColumn.Add(outputValues[i], isValueNull[i]);
            }
            outputColumn.setDataType(outputDatatype);
            outputColumn.compile();

            return outputColumn;
        }

    /// <summary>
    /// Compiles the fields of partition-by, partition-without and order-by expressions into
    /// expfields. The partition-by and order-by loops stop at the first call that leaves more than
    /// nine characters of error text, returning that text in errors.
    /// </summary>
    public void compileExpFields(InMemoryDatabase db, InMemoryQuery q, System.Collections.Generic.Dictionary<string, QueryField> expfields, out string errors, bool validateQF, bool setQueryFieldIndexes)
        {
            errors = "";
            foreach (Expression e in partitionby)
            {
                e.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 9)
                    return;
            }
            // Errors from these expressions are cleared after each call, so partition-without
            // expressions never stop compilation.
            foreach (Expression e in partitionWithout)
            {
                e.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                // For partition without, we don't care if the field exists
                errors = "";
            }
            foreach (OrderField o in orderby)
            {
                o.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
                if (errors.Length > 9)
                    return;
            }
        }

        /// <summary>
        /// Forwards correlated-field collection to all three lists, in the same order as
        /// compileExpFields.
        /// </summary>
        public void compileCorrelatedExpFields(InMemoryDatabase db, InMemoryQuery q, System.Collections.Generic.Dictionary<string, QueryField> correlatedExpfields)
        {
            foreach (Expression e in partitionby)
            {
                e.compileCorrelatedExpFields(db, q, correlatedExpfields);
            }
           
            foreach (Expression e in partitionWithout)
            {
                e.compileCorrelatedExpFields(db, q, correlatedExpfields);
            }

            foreach (OrderField o in orderby)
            {
                o.compileCorrelatedExpFields(db, q, correlatedExpfields);
            }
        }

        /// <summary>
        /// Builds a running-total clause for a balance field. Each GROUP BY expression of
        /// originalQuery that references balanceQF, or a table alias in connectedAliases, becomes
        /// an ordering column; every other one becomes a partition. Columns come from newQuery at
        /// the position the expression has in originalQuery, so both select lists must line up.
        /// Returns null with empty errors when no group-by expression qualifies, and null with a
        /// message when compiling fails or a column is missing.
        /// </summary>
        public static OverClause constructBalanceOverClause(InMemoryDatabase db, 
                InMemoryQuery originalQuery, 
                InMemoryQuery newQuery, 
                QueryField balanceQF, Dictionary<string, string> connectedAliases,out string errors)
        {
            errors = ""; 
            OverClause over = new OverClause();
            over.setRowsRange(OverRowsRange.ROWS_UNBOUNDED_PRECEDING);
            // We need to set the partition by columns
            string balanceQFLC = balanceQF.ToString();
            bool balanceQFContained = false;
            List<OrderField> balanceRef = new List<OrderField>();
            foreach(Expression group in originalQuery.getGroupBy())
            {
                // A fresh dictionary per expression ensures that only the current expression's own
                // fields are checked.
                Dictionary<string, QueryField> expFields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                group.compileExpFields(db, originalQuery, expFields, out errors, false, false);
                if (errors.Length > 0) return null;
                int pos = originalQuery.getColumnIndex(group);
                if (pos < 0)
                { errors = " Could not find " + group.ToString() + " in query";
                  return null;
                }
                bool isConnectedAlias = false;
                // One field whose alias is connected is enough to treat the whole expression as
                // connected.
                if (expFields.Count >= 1)
                {
                    foreach (QueryField qf in expFields.Values)
                    {
                        if (connectedAliases.ContainsKey(qf.table_alias))
                        {
                            isConnectedAlias = true;
                        }
                    }
                }
                SelectColumn newSC = newQuery.getColumn(pos);
                if (expFields.ContainsKey(balanceQFLC) || isConnectedAlias)
                {
                    SelectColumn newSC2 = SelectColumn.Clone(newSC);
                    OrderField newField = new OrderField();
                    newField.field = newSC2;
                    balanceRef.Add(newField);
                    balanceQFContained = true;
                }
                else
                {
                    over.addPartitionField(Expression.Clone(newSC.getExpression()));
                }
            }
            if (!balanceQFContained) return null;
            // ORDER BY entries of originalQuery that reference balanceQF are added first, keeping
            // their direction and taking the newQuery column at their colPosition. Entries that
            // don't reference it are skipped.
            foreach(OrderField orderfield in originalQuery.getOrderBy())
            {
                Dictionary<string, QueryField> expFields = new Dictionary<string, QueryField>(StringComparer.OrdinalIgnoreCase);
                orderfield.compileExpFields(db, originalQuery, expFields, out errors,false,false);
                if (errors.Length > 0) return null;
                if (expFields.ContainsKey(balanceQF.ToString()))
                {
                    int pos = orderfield.colPosition;
                    if (pos < 0)
                    {
                        errors = " Could not find " + orderfield.ToString() + " in query";
                        return null;
                    }
                    SelectColumn newSC = newQuery.getColumn(pos);
                    over.addOrderField(SelectColumn.Clone(newSC),orderfield.dir);
                }
            }
   
            // Balance-referencing group-by columns come last, with the direction a new OrderField
            // carries, since none was set when they were collected. For example, GROUP BY region,
            // day, where only day references balanceQF and there is no ORDER BY, yields a clause
            // partitioned by region's column and ordered by day's column.
            foreach(OrderField field in balanceRef)
            {
                over.addOrderField(field.field,field.dir);
            }
            return over;
        }

        /// <summary>
        /// Returns a new clause with op, range and withoutOp copied and its expressions rewritten
        /// through columnExpDict, looked up by each expression's text. Partition and
        /// partition-without expressions with no mapping are left out of the copy. Unmapped order
        /// fields are rewritten by their own GenerateSimplifiedAgg using aggExpIndexes.
        /// </summary>
        public OverClause GenerateSimplifiedAgg(Dictionary<string,int> aggExpIndexes, Dictionary<string,Expression> columnExpDict )
        {
            OverClause newOver = new OverClause();
            newOver.op = op;
            newOver.range = range;
            newOver.withoutOp = withoutOp;
            foreach (Expression e in partitionWithout)
            {
                string key = e.ToString();
                if (columnExpDict.ContainsKey(key))
                {
                    newOver.partitionWithout.Add(Expression.Clone(columnExpDict[key]));
                }
            }
            foreach (Expression e in partitionby)
            {
                string key = e.ToString();
                if (columnExpDict.ContainsKey(key))
                {
                    newOver.partitionby.Add(Expression.Clone(columnExpDict[key]));
                }
            }
            foreach(OrderField e in orderby)
            {
                string key = e.field.ExpString();
                if (columnExpDict.ContainsKey(key))
                {
                    // If it's just a column we have to clone the column
                    OrderField newField = new OrderField();
                    newField.dir = e.dir;
                    // The mapped expression is cloned into a simple-expression select column, and
                    // only the direction is carried over from the old order field.
                    SelectColumn newSC = new SelectColumn();
                    newSC.setSimpleExpression(Expression.Clone(columnExpDict[key]));
                    newField.field = newSC;
                    newOver.orderby.Add(newField);
                } else
                {
                    OrderField newField = e.GenerateSimplifiedAgg(aggExpIndexes, columnExpDict);
                    newOver.orderby.Add(newField);
                }
            }
            return newOver;
        }

        /// <summary>
        /// Applies the rewrite to partition-by expressions and order-field columns;
        /// partitionWithout is not passed through.
        /// </summary>
        public void SimplifyQueryHelper(string expToSimplify, QueryField newQF)
        {
            foreach(Expression expr in partitionby)
            {
                expr.SimplifyQueryHelper(expToSimplify, newQF);
            }
            foreach (OrderField o in orderby)
            {
                o.field.SimplifyQueryHelper(expToSimplify, newQF);
            }
        }

        /// <summary>
        /// Substitutes variables in all three lists in turn and stops at the first failure,
        /// returning that call's error. Substitutions already made stay applied.
        /// </summary>
        public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context, ConcurrentDictionary<string, ImpVar> vars, out string error)
        {
            error = "";
            foreach (Expression e1 in partitionby)
            {
                if (!e1.substituteVars(db, context, vars, out error))
                    return false;
            }

            foreach (Expression e1 in partitionWithout)
            {
                if (!e1.substituteVars(db, context, vars, out error))
                    return false;
            }

            foreach (OrderField o1 in orderby)
            {
                if (!o1.substituteVars(db, context, vars, out error))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true if any partition-by expression or order field contains a complex aggregate;
        /// partitionWithout is not checked.
        /// </summary>
        public bool containsComplexAgg()
        {
            foreach (Expression e in partitionby)
            {
                if (e.ContainsComplexAgg())
                    return true;
            }
            foreach (OrderField o1 in orderby)
            {
                if (o1.containsComplexAgg())
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Replaces partition, partition-without and order-by entries with the select-list columns
        /// they name in selectColumnMap, looked up by exact text under the dictionary's own
        /// comparer. A missing key returns false at once, and lists processed earlier keep their
        /// substitutions. Each partition list is swapped only after all its entries resolve, while
        /// order fields are updated one by one.
        /// </summary>
        public bool substPAG(Dictionary<string, SelectColumn> selectColumnMap)
        {
            if (partitionby.Count > 0)
            {
                List<Expression> newList = new List<Expression>();
                foreach (Expression expr in partitionby)
                {
                    string exprStr = expr.ToString();
                    // Do substitutions
                    if (selectColumnMap.ContainsKey(exprStr))
                    {
                        SelectColumn sc = selectColumnMap[exprStr];
                        // This local op is the select column's aggregate, not the clause's OverOp
                        // field, which it shadows. A plain column is cloned directly, while an
                        // aggregated one is wrapped as an AggExpression inside a new Expression.
                        AggOp op = sc.getAggOp();
                        if (op == AggOp.NONE)
                        {
                            Expression e1 = Expression.Clone(sc.getExpression());
                            newList.Add(e1);
                        }
                        else
                        {
                            AggExpression newAgg = new AggExpression(op, Expression.Clone(sc.getExpression()));
                            Expression e1 = new Expression();
                            e1.setAggExpression(newAgg);
                            newList.Add(e1);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                partitionby = newList;
            }

            if (partitionWithout.Count > 0)
            {
                List<Expression> newList = new List<Expression>();
                foreach (Expression expr in partitionWithout)
                {
                    string exprStr = expr.ToString();
                    // Do substitutions
                    if (selectColumnMap.ContainsKey(exprStr))
                    {
                        SelectColumn sc = selectColumnMap[exprStr];
                        AggOp op = sc.getAggOp();
                        if (op == AggOp.NONE)
                        {
                            Expression e1 = Expression.Clone(sc.getExpression());
                            newList.Add(e1);
                        }
                        else
                        {
                            AggExpression newAgg = new AggExpression(op, Expression.Clone(sc.getExpression()));
                            Expression e1 = new Expression();
                            e1.setAggExpression(newAgg);
                            newList.Add(e1);
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                partitionWithout = newList;
            }
            if (orderby.Count > 0)
            {
                foreach(OrderField o in orderby)
                {
                    string orderbyStr = o.field.ExpString();
                    if (selectColumnMap.ContainsKey(orderbyStr))
                    {
                        // The clone has its OVER clause cleared, so the order field carries no
                        // window clause of its own.
                        SelectColumn newField = SelectColumn.Clone(selectColumnMap[orderbyStr]);
                        newField.setOverClause(null);
                        o.field = newField;
                    } else
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
