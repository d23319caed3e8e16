using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Collections.Concurrent;

namespace irdb
{
    public class SelectColumn
    {
        // in rare instances, this is left empty so that it can be run in
        // PrettyPrintLogic, and the expString is recalculated.
        private string cachedExpString = "";
        /// <summary>
        /// When true, ExpString returns cachedExpString as it stands instead of rebuilding it.
        /// resetExpression, SimplifyQueryHelper and removeUnnecessaryMax set it back to false after
        /// changing the expression or operator, so the text is rebuilt on the next call.
        /// </summary>
        private bool cachedExpStringSetup;

        /// <summary>
        /// The aggregate operator applied to expression. NONE means the column is a plain
        /// expression. setAggExpression turns COUNT and SUM over a distinct expression into
        /// COUNT_DISTINCT and SUM_DISTINCT, so later checks only test for the distinct operators.
        /// </summary>
        private AggOp agg;
        /// <summary>
        /// For an aggregate this is the argument, and for PERCENTILE_CONT and PERCENTILE_DISC it is
        /// the ORDER BY expression (see ExpString). For NONE it is the whole column. Most
        /// predicates and code generators dereference it without a null check.
        /// </summary>
        private Expression expression;

        // only used for: Percentile_cont,percentile_disc
        private Expression expression2;

        //only used for group_concat
        private AggExpression aggExpression3;

        /// <summary>
        /// Alias written as AS [name] by ToString. When it is null, getOutputName falls back to the
        /// field name only for a plain, non-aggregated field reference.
        /// </summary>
        private string outputName;
        /// <summary>
        /// When set, ToString prefixes the column text with "destVariable = ".
        /// </summary>
        private string destVariable;
        /// <summary>
        /// Together with duplicateIndex, makes getSourceIndex return the position of an earlier
        /// identical column instead of the current position. duplicateIndex stays -1 until
        /// setDuplicate is called.
        /// </summary>
        public bool isDuplicate;
        public int duplicateIndex = (-1);
        public bool isHidden;
        public bool isHiddenCA;
        /// <summary>
        /// Set only by compileConstExp, and only for a NONE column. When true,
        /// constructInitalizerCodeFragment, constructParallelSetup and constructParallelFinish emit
        /// nothing for this column.
        /// </summary>
        public bool isConstant;
        /// <summary>
        /// Result type of the column, as opposed to expression.expData, which is the type of the
        /// argument. compileExpData sets it, for example INT for any COUNT, and getDatatypeAgg,
        /// getDatatypeOutput, getCodeFragmentMinMax and determineColumnProperties all read it.
        /// </summary>
        private ExpData expData;
        /// <summary>
        /// Read through isRowNumberMethod and set only by useRowMethod.
        /// </summary>
        public bool useRowNumberMethod;

        // used in compiling expdata for aggregates
        // not used anywhere else.
        //
        // This is used for code generation.  the compiled
        // values are in milliseconds.  if we use timestamp
        // fields for values, and the compilers changes the time
        // value from milliseconds, it breaks the code generation.
        // so we put a type out here in the metadata, so that times
        // can remember what they are suppossed to be.
        public String compCardDatatype;

        /// <summary>
        /// Window clause wrapped around the column. ExpString appends its text, so two columns that
        /// differ only in their over clause produce different aggregate keys.
        /// </summary>
        public OverClause overClause;

        public SelectColumn()
        {
        }

        /// <summary>
        /// Builds a plain (NONE) reference to an existing in-memory column. Both the output name
        /// and the field are the column's name, and the table name and alias are recorded on the
        /// query field.
        /// </summary>
        public SelectColumn(InMemoryColumnBase im_column, String tableAlias)
        {
            agg = AggOp.NONE;
            outputName = im_column.getColumnName();
            expression = new Expression();
            QueryField qf = new QueryField();
            qf.table = im_column.getTableName();
            qf.table_alias = tableAlias;
            qf.field = im_column.getColumnName();
            expression.setDBField(qf);
        }
        /// <summary>
        /// Same as the previous constructor, except that no table name is set on the query field,
        /// only the alias and the field name.
        /// </summary>
        public SelectColumn(String columnName, String tableAlias)
        {
            agg = AggOp.NONE;
            outputName = columnName;
            expression = new Expression();

            QueryField qf = new QueryField();
            qf.table_alias = tableAlias;
            qf.field = columnName;
            expression.setDBField(qf);
        }

        public void setOutputName(String columnName)
        {
            outputName = columnName;
        }
        /// <summary>
        /// For example, an unaliased plain column amt returns "amt", while an unaliased SUM(amt) or
        /// any computed expression returns null. The fallback calls expression.getExpOp, so it
        /// requires a non-null expression.
        /// </summary>
        public String getOutputName()
        {
            if (outputName != null)
                return outputName;
            else if (expression.getExpOp() == ExpOp.DBFIELD
                && agg == AggOp.NONE)
                return expression.getQueryField().field;

            return null;
        }

        /// <summary>
        /// agg is reset to NONE first. If the expression is itself an aggregate node,
        /// setAggExpression then restores an operator from it, so passing an aggregate still yields
        /// an aggregate column. expression2 and overClause keep their previous values in either
        /// branch.
        /// </summary>
        public void setSimpleExpression(Expression exp)
        {
            agg = AggOp.NONE;
            if (exp.getExpOp() == ExpOp.AGG_EXP)
            {
                AggExpression aggExp = exp.getAggExpression();
                setAggExpression(aggExp);
            }
            else
            {
                expression = exp;
            }
        }


        public Expression getExpression()
        {
            return expression;
        }

        /// <summary>
        /// Returns null for a null source. expression and overClause are copied through their Clone
        /// methods. expression2, aggExpression3 and expData are assigned directly, so the new
        /// column refers to the same expression2 and aggExpression3 objects as the source, and
        /// changes made to those objects through one column show up in the other.
        /// </summary>
        public static SelectColumn Clone(SelectColumn source)
        {
            if (source == null)
                return null;

            SelectColumn newSelectColumn = new SelectColumn();

            newSelectColumn.agg = source.agg;
            newSelectColumn.expression = Expression.Clone(source.expression);
            newSelectColumn.expData = source.expData;

            newSelectColumn.cachedExpString = source.cachedExpString;
            newSelectColumn.cachedExpStringSetup = source.cachedExpStringSetup;

            newSelectColumn.isDuplicate = source.isDuplicate;
            newSelectColumn.isHidden = source.isHidden;
            newSelectColumn.isHiddenCA = source.isHiddenCA;

            newSelectColumn.duplicateIndex = source.duplicateIndex;
            newSelectColumn.outputName = source.outputName;

            newSelectColumn.expression2 = source.expression2;
            newSelectColumn.aggExpression3 = source.aggExpression3;
            newSelectColumn.destVariable = source.destVariable;
            newSelectColumn.useRowNumberMethod = source.useRowNumberMethod;

            newSelectColumn.overClause = OverClause.Clone(source.overClause);
            newSelectColumn.compCardDatatype = source.compCardDatatype;

            return newSelectColumn;

        }

        public void setHidden()
        {
            isHidden = true;
        }

        public void setHidden(bool isHidden)
        {
            this.isHidden = isHidden;
        }

        public bool isHiddenColumn()
        {
            return isHidden;
        }

        public void useRowMethod()
        {
            useRowNumberMethod = true;
        }

        public bool isRowNumberMethod()
        {
            return useRowNumberMethod;
        }

        public void setHiddenCA()
        {
            isHiddenCA = true;
        }

        public bool isHiddenColumnCA()
        {
            return isHiddenCA;
        }

        /// <summary>
        /// For example, with setDuplicate(2) the call getSourceIndex(5) returns 2. Without
        /// setDuplicate it returns 5 unchanged.
        /// </summary>
        public int getSourceIndex(int currentIndex)
        {
            if (isDuplicate)
                return duplicateIndex;

            return currentIndex;
        }

        /// <summary>
        /// The index is stored before the flag is raised, so getSourceIndex never pairs the flag
        /// with the default -1.
        /// </summary>
        public void setDuplicate(int duplicateIndex)
        {
            this.duplicateIndex = duplicateIndex;
            isDuplicate = true;
        }

        /// <summary>
        /// Returns 0 when there is no expression, otherwise the count reported by the expression
        /// tree.
        /// </summary>
        public int CountExpFields()
        {
            int count = 0;
            if (expression != null)
                count = expression.countExpFields();
            return count;
        }

        public int CountExpFieldsTableAliases()
        {
            int count = 0;
            if (expression != null)
                count = expression.countExpFieldsTableAliases();
            return count;
        }

        public void setOverClause(OverClause overClause)
        {
            this.overClause = overClause;
        }

        /// <summary>
        /// The properties come from the expression, but the datatype is overwritten with expData.
        /// For example, COUNT over a string column reports the aggregate type INT, not STRING.
        /// expData is therefore only meaningful after compileExpData has run.
        /// </summary>
        public ColumnProperties determineColumnProperties(
            InMemoryDatabase db,
            InMemoryQuery query)
        {
            ColumnProperties properties = expression.determineColumnProperties(db, query);
            properties.datatype = expData;
            return properties;
        }

        /// <summary>
        /// Both conditions are needed. A field reference to a string column qualifies whatever the
        /// aggregate is, while a string produced by a function does not. getDatatypeAgg accumulates
        /// a simple string as int and getDatatypeInitalValue starts it at -1.
        /// </summary>
        public bool isSimpleString()
        {
            return ((expression.getExpOp() == ExpOp.DBFIELD) &&
                (expData == ExpData.STRING));
        }

        /// <summary>
        /// True for a field reference whose operator keeps the raw column value: NONE, MIN, MAX,
        /// COUNT and AVG qualify. SUM, the distinct operators and the list-based operators are
        /// excluded because they need their own accumulator shapes.
        /// </summary>
        public bool isDBField()
        {
            return ((expression.getExpOp() == ExpOp.DBFIELD) &&
                (agg != AggOp.SUM) &&
                (agg != AggOp.COUNT_DISTINCT) &&
                (agg != AggOp.SUM_DISTINCT) &&
                (agg != AggOp.MODE) &&
                (agg != AggOp.PERCENTILE_DISC) &&
                (agg != AggOp.PERCENTILE_CONT) &&
                (agg != AggOp.GROUP_CONCAT));
        }

        /// <summary>
        /// Distinct columns come in three shapes by expression kind: a field reference (simple), a
        /// LIST expression (list), or anything else (complex). The checks exclude each other, so
        /// each COUNT_DISTINCT or SUM_DISTINCT column belongs to exactly one of the three.
        /// </summary>
        public bool isSimpleDistinct()
        {
            return ((expression.getExpOp() == ExpOp.DBFIELD) &&
                ((agg == AggOp.COUNT_DISTINCT) || (agg == AggOp.SUM_DISTINCT)));
        }

        public bool isListDistinct()
        {
            return ((expression.getExpOp() == ExpOp.LIST) &&
                ((agg == AggOp.COUNT_DISTINCT) || (agg == AggOp.SUM_DISTINCT)));
        }

        public bool isComplexDistinct()
        {
            ExpOp op = expression.getExpOp();
            return ((op != ExpOp.DBFIELD) && (op != ExpOp.LIST) &&
                ((agg == AggOp.COUNT_DISTINCT) || (agg == AggOp.SUM_DISTINCT)));
        }

        public bool isSimpleCountDistinct()
        {
            return ((expression.getExpOp() == ExpOp.DBFIELD) &&
                (agg == AggOp.COUNT_DISTINCT));
        }

        /// <summary>
        /// Like isSimpleCountDistinct, but also requires the expression to have no conditionCD
        /// filter attached.
        /// </summary>
        public bool isSimpleCountDistinctWithoutWhere()
        {
            return ((expression.getExpOp() == ExpOp.DBFIELD) &&
                (agg == AggOp.COUNT_DISTINCT) &&
                (expression.conditionCD == null));
        }

        public bool isComplexCountDistinct()
        {
            ExpOp op = expression.getExpOp();
            return ((op != ExpOp.DBFIELD) && (op != ExpOp.LIST) &&
                (agg == AggOp.COUNT_DISTINCT));
        }

        public bool isListCountDistinct()
        {
            return ((expression.getExpOp() == ExpOp.LIST) &&
                (agg == AggOp.COUNT_DISTINCT));
        }

        public bool isSimpleSumDistinct()
        {
            return ((expression.getExpOp() == ExpOp.DBFIELD) &&
                (agg == AggOp.SUM_DISTINCT));
        }

        public bool isComplexSumDistinct()
        {
            ExpOp op = expression.getExpOp();
            return ((op != ExpOp.DBFIELD) && (op != ExpOp.LIST) &&
                (agg == AggOp.SUM_DISTINCT));
        }

        public bool isListSumDistinct()
        {
            return ((expression.getExpOp() == ExpOp.LIST) &&
                (agg == AggOp.SUM_DISTINCT));
        }

        /// <summary>
        /// Simple and complex stats lists split only on whether the expression is a field
        /// reference. Unlike the distinct family, a LIST expression counts as complex here.
        /// </summary>
        public bool isSimpleStatsList()
        {
            return ((expression.getExpOp() == ExpOp.DBFIELD) && isStatsList());
        }

        public bool isComplexStatsList()
        {
            return ((expression.getExpOp() != ExpOp.DBFIELD) && isStatsList());
        }

        /// <summary>
        /// MODE, both percentiles and GROUP_CONCAT all collect every value into a list before
        /// producing a result, which is why they share this check.
        /// </summary>
        public bool isStatsList()
        {
            return ((agg == AggOp.MODE) ||
                (agg == AggOp.PERCENTILE_DISC) ||
                (agg == AggOp.PERCENTILE_CONT) ||
                (agg == AggOp.GROUP_CONCAT));
        }

        /// <summary>
        /// Resolves the column through the query using the field returned by getDBFIeld. getDBFIeld
        /// yields null for anything other than a field reference, so callers use this only on
        /// field-based columns. The db argument is not used.
        /// </summary>
        private InMemoryColumnBase getColumn(
            InMemoryDatabase db,
            InMemoryQuery query)
        {
            QueryField qf = getDBFIeld();
            return query.getColumn(qf);
        }

        /// <summary>
        /// Emits an allocation sized by the generated variable cd_size&lt;kk&gt;.
        /// constructInitalizerCodeFragment declares that variable as one int word per 32 possible
        /// values, so each distinct value gets one bit.
        /// </summary>
        public String genCountDistinctSetup(
            InMemoryDatabase db,
            InMemoryQuery query,
            int kk)
        {
            return " new int[cd_size" + kk.ToString() + "]";
        }

        /// <summary>
        /// String sets are built with the database's collation comparer, so values equal under the
        /// collation count once. Every other type uses the default comparer on the non-nullable
        /// form of the argument type.
        /// </summary>
        public String genComplexCountDistinctSetup(
            InMemoryDatabase db,
            InMemoryQuery query,
            int kk)
        {
            if (expression.expData == ExpData.STRING)
                return "new HashSet<String>(" +
                    InMemoryDatabase.getCollationStringComparerCodeFragment() + ")";

            return " new HashSet<" +
                Extensions.getDataTypeCSWithoutNullable(expression.expData) + ">()";
        }

        /// <summary>
        /// The element type comes from the caller's SumDistinctList rather than from this column's
        /// expression.
        /// </summary>
        public String genListDistinctSetup(
            InMemoryDatabase db,
            InMemoryQuery query,
            int kk,
            SumDistinctList distinctList)
        {
            return " new HashSet<" + distinctList.groupType + ">()";
        }

        /// <summary>
        /// getDatatypeAgg2 returns an empty string unless the column is a simple distinct, so this
        /// setup is only meaningful for that shape.
        /// </summary>
        public String genCountDistinctSetup2(
            InMemoryDatabase db,
            InMemoryQuery query,
            int kk)
        {
            return " new " + getDatatypeAgg2(db, query) + "()";
        }

        public String genStatsListSetup(
            InMemoryDatabase db,
            InMemoryQuery query,
            int kk)
        {
            return " new " + getDatatypeAgg(db, query) + "()";
        }

        /// <summary>
        /// Number of distinct values stored for the underlying column. Callers use it to size
        /// bitmaps and to choose list element widths.
        /// </summary>
        public int getCountDistinctValueCount(
            InMemoryDatabase db,
            InMemoryQuery query)
        {
            return getColumn(db, query).getValueCount();
        }

        /// <summary>
        /// Emits code that appends the column's encoded value to list var1. A value equal to the
        /// column's value count is treated as an excluded marker and skipped. kk and
        /// groupFieldCountL are not used.
        /// </summary>
        public String getCodeFragmentSimpleStatsList(
            String var1,
            InMemoryDatabase db,
            InMemoryQuery q,
            int kk,
            long groupFieldCountL)
        {
            String valueCode = expression.getSimpleCodeFragment(db, q);
            String valueCount = expression.getValueCountFragment(db, q);

            String returnStr = "if ( " + valueCode + "!=" + valueCount + "){";
            returnStr = returnStr + var1 + ".Add(" + valueCode + ");}";

            return returnStr;
        }

        /// <summary>
        /// The temporary csl&lt;kk&gt; is declared by constructParallelSetup outside the reduction
        /// step. Nullable values are added only when present, strings only when non-null, and other
        /// types are added directly. For kk 3 and a nullable argument the output reads
        /// "csl3=&lt;value&gt;; if ( csl3.HasValue) {&lt;list&gt;.Add(csl3.Value);}".
        /// </summary>
        public String getCodeFragmentComplexStatsList(
            String var1,
            InMemoryDatabase db,
            InMemoryQuery q,
            int kk,
            long groupFieldCountL)
        {
            String returnStr;
            String valueCode = expression.getCodeFragment(db, q, false);
            String tempVar = "csl" + kk.ToString();

            if (Extensions.isNullableType(expression.expData))
            {
                returnStr = tempVar + "=" + valueCode + ";";
                returnStr += " if ( " + tempVar + ".HasValue) {";
                returnStr += var1 + ".Add(" + tempVar + ".Value);}";
            }
            else if (expression.expData == ExpData.STRING)
            {
                returnStr = tempVar + "=" + valueCode + ";";
                returnStr += " if ( " + tempVar + "!=null) {";
                returnStr += var1 + ".Add(" + tempVar + ");}";
            }
            else
            {
                returnStr = var1 + ".Add(" + valueCode + ");";
            }

            return returnStr;
        }

        /// <summary>
        /// Same null-skipping pattern as the complex stats list, but using the temporary
        /// cdc&lt;kk&gt;. constructParallelSetup declares cdc&lt;kk&gt; only for string and
        /// nullable argument types, which are exactly the branches here that use it. Non-nullable
        /// values are added inline.
        /// </summary>
        public String getCodeFragmentComplexCountDistinct(
            String var1,
            InMemoryDatabase db,
            InMemoryQuery q,
            int kk,
            long groupFieldCountL)
        {
            String returnStr;
            String tempVar = "cdc" + kk.ToString();

            if (expression.expData == ExpData.STRING)
            {
                returnStr = tempVar + "=" + expression.getCodeFragment(db, q, false) + ";";
                returnStr += "if ( " + tempVar + "!=null ){" + var1 + ".Add( " + tempVar + ");}";
            }
            else if (Extensions.isNullableType(expression.expData))
            {
                returnStr = tempVar + "=" + expression.getCodeFragment(db, q, false) + ";";
                returnStr += "if ( " + tempVar + ".HasValue ){" + var1 + ".Add( " + tempVar + ".Value);}";
            }
            else
            {
                returnStr = var1 + ".Add(" + expression.getCodeFragment(db, q, false) + ");";
            }

            // When the distinct expression carries its own WHERE condition, the whole update is
            // wrapped so that rows failing it are never added. The condition's fragment is placed
            // directly after "if".
            if (expression.getWhere() != null)
            {
                returnStr = " if " + expression.getWhere().getCodeFragment(db, q, false) +
                    "{\n" + returnStr + "}";
            }

            return returnStr;
        }

        /// <summary>
        /// For list distincts the set receives the row index variable rowIndex&lt;kk&gt;, not a
        /// computed value, so distinctness is tracked per row index.
        /// </summary>
        public String getCodeFragmentListDistinct(
            String var1,
            InMemoryDatabase db,
            InMemoryQuery q,
            int kk,
            long groupFieldCountL)
        {
            String returnStr = var1 + ".Add(rowIndex" + kk.ToString() + ");";

            if (expression.getWhere() != null)
            {
                returnStr = " if " + expression.getWhere().getCodeFragment(db, q) +
                    "{\n" + returnStr + "}";
            }

            return returnStr;
        }

        /// <summary>
        /// Only SUM_DISTINCT needs a cross-reference to turn value codes back into values for
        /// summing, so every other operator emits the literal null.
        /// </summary>
        public String getCodeFragmentCountDistinctSDXref(
            InMemoryDatabase db,
            InMemoryQuery q)
        {
            if (agg == AggOp.SUM_DISTINCT)
                return expression.getCodeFragmentSDXref(db, q);

            return "null";
        }

        /// <summary>
        /// Emits the per-row update of a bitmap in which value v sets bit (v&amp;31) of int word
        /// (v&gt;&gt;5). For example, v=70 sets bit 6 of word 2. SINGLE_ROW updates one bitmap
        /// directly, and ARRAY uses the thread-safe form from getCodeFragmentCountDistinct_PH.
        /// Other grouping algorithms keep raw values in list var1b while it exists and otherwise
        /// write to the bitmap var1.
        /// </summary>
        public String getCodeFragmentCountDistinct(
            String var1,
            InMemoryDatabase db,
            InMemoryQuery q,
            int kk,
            long groupFieldCountL,
            String var1b,
            AggFields aggFields)
        {
            String valueCode = expression.getSimpleCodeFragment(db, q);
            // The indexing expression for the int word that holds the value's bit.
            String bucket = var1 + "[" + valueCode + ">>5]";
            // The OR term that sets the value's bit, used by the compare-and-swap loop in the
            // ARRAY case.
            String changeCode = "| (1<<(" + valueCode + "&31))";
            String returnStr;

            if (aggFields.groupAlg == GroupAlg.SINGLE_ROW)
            {
                returnStr = bucket + "|= (1<<(" + valueCode + "&31));";
            }
            else if (aggFields.groupAlg == GroupAlg.ARRAY)
            {
                returnStr = getCodeFragmentCountDistinct_PH(bucket, changeCode,
                    kk, var1, var1b, valueCode);
            }
            else
            {
                // While the list var1b is alive, values are appended to it instead of the bitmap.
                // Once it holds cd_size entries (the bitmap's word count), it is folded into a
                // newly allocated bitmap and dropped. For 1000 stored values, cd_size is
                // 1+(1000>>5)=32, so a group switches to a bitmap at its 32nd listed value.
                returnStr = "if (" + var1b + "==null ) {";
                returnStr += bucket + "|= (1<<(" + valueCode + "&31));";
                returnStr += "} else {";
                returnStr += var1b + ".Add(" + valueCode + ");";
                returnStr += "if (" + var1b + ".Count>=cd_size" + kk.ToString() + "){";
                returnStr += "int [] temp_cd" + kk.ToString() + "= new int [cd_size" + kk.ToString() + "];";
                returnStr += " for ( cd_counter=0;cd_counter<" + var1b + ".Count ;cd_counter++ ) {";
                returnStr += "  cd_temp=" + var1b + "[cd_counter];";
                returnStr += " temp_cd" + kk.ToString() + "[cd_temp>>5] |= (1<<(cd_temp&31));";
                returnStr += "};";
                returnStr += var1b + "=null;";
                returnStr += var1 + "=temp_cd" + kk.ToString() + ";";
                returnStr += "}";
                returnStr += "}";
            }

            if (expression.getWhere() != null)
            {
                returnStr = " if " + expression.getWhere().getCodeFragment(db, q) +
                    "{\n" + returnStr + "}";
            }

            return returnStr;
        }

        /// <summary>
        /// Thread-safe version of the bitmap update for the ARRAY algorithm, where all buckets
        /// share one array (see constructInitalizerCodeFragment). The scratch variables
        /// cd_value&lt;kk&gt;, cd_calc&lt;kk&gt; and spin&lt;kk&gt; are declared by
        /// constructParallelSetup. In the list branch they are reused as the loop counter and the
        /// current element.
        /// </summary>
        public String getCodeFragmentCountDistinct_PH(
            String varToUpdate,
            String changeCode,
            int kk,
            String var1,
            String var1b,
            String var2)
        {
            StringBuilder sb = new StringBuilder();
            String kkStr = kk.ToString();
            String valueVar = "cd_value" + kkStr;
            String calcVar = "cd_calc" + kkStr;

            sb.Append("if (" + var1b + "==null ) {");
            sb.Append(valueVar + "=" + varToUpdate + ";");
            sb.Append(calcVar + "= " + valueVar + " " + changeCode + ";");
            // Interlocked.CompareExchange returns the word as it was before the call. If that
            // differs from the value just read, another thread changed the word in between, so the
            // code spins, rereads, recomputes the OR and retries until the swap succeeds. Without
            // this, concurrent bit sets could overwrite each other.
            sb.Append("if (Interlocked.CompareExchange(ref " + varToUpdate + ", " + calcVar + "," + valueVar + ") != " + valueVar + ")");
            sb.Append(" do\r\n                        {\r\n                        spin" + kkStr + ".SpinOnce();");
            sb.Append(valueVar + "=" + varToUpdate + ";");
            sb.Append(calcVar + "= " + valueVar + " " + changeCode + ";");
            sb.Append("}");
            sb.Append("while (Interlocked.CompareExchange(ref " + varToUpdate + ", " + calcVar + "," + valueVar + ") != " + valueVar + ");");
            sb.Append("} else {");
            sb.Append(var1b + ".Add(" + var2 + ");");
            sb.Append("if (" + var1b + ".Count>=cd_size" + kkStr + "){");
            sb.Append("int [] temp_cd" + kkStr + "= new int [cd_size" + kkStr + "];");
            sb.Append(" for ( " + valueVar + "=0;" + valueVar + "<" + var1b + ".Count ;" + valueVar + "++ ) {");
            sb.Append(calcVar + "=" + var1b + "[" + valueVar + "];");
            sb.Append(" temp_cd" + kkStr + "[" + calcVar + ">>5] |= (1<<(" + calcVar + "&31));");
            sb.Append("};");
            sb.Append("bool cdMerged=false;");
            sb.Append("if (" + var1 + "==null) {");
            // If the group has no bitmap yet, the folded bitmap is installed into slot
            // t_total<kk>[0][rowIndex] only while that slot is still null. If another thread
            // installed one first, cdMerged stays false and the code falls through to
            // CDMerge.SyncMerge.
            sb.Append("if (Interlocked.CompareExchange<int []> ( ref t_total" + kkStr + "[0][rowIndex] , temp_cd" + kkStr + ",null)==null) {");
            sb.Append("cdMerged=true;  ");
            sb.Append("}");
            sb.Append("}");
            sb.Append("if  (!cdMerged) {CDMerge.SyncMerge ( " + var1 + "," + var1b + "); }");
            sb.Append(var1b + "=null;");
            sb.Append("}");
            sb.Append("}");

            return sb.ToString();
        }

        /// <summary>
        /// Emits code that clears the single bit for the value cd_values&lt;kk&gt;, which
        /// constructInitalizerCodeFragment sets to the column's value count. uint.MaxValue minus
        /// (1&lt;&lt;b) has every bit set except b. For example, cd_values=100 ANDs word 3 with a
        /// mask missing bit 4, so that value is never counted.
        /// </summary>
        public String GenCountDistinctCleanup(
            String stem,
            InMemoryDatabase db,
            InMemoryQuery query,
            int kk)
        {
            return stem + "[ (cd_values" + kk.ToString() +
                " >> 5) ]&= ((int)(uint.MaxValue - (1 << (cd_values" + kk.ToString() +
                " & 31)))) ;";
        }

        /// <summary>
        /// Merges two partial bitmaps by ORing them word by word over cd_size&lt;kk&gt; words.
        /// Union by OR gives the same result in any merge order. The loop variable p1 is not
        /// declared by this fragment.
        /// </summary>
        public String getReduceCountDistinct(
            String array1,
            String array2,
            InMemoryDatabase db,
            InMemoryQuery query,
            int kk)
        {
            String returnStr = "for (p1=0;p1<cd_size" + kk.ToString() + ";p1++ ) {";
            returnStr = returnStr + array1 + "[p1]|=" + array2 + "[p1];";
            returnStr += "}";
            return returnStr;
        }

        public int GetCDValueCount(
            InMemoryDatabase db,
            InMemoryQuery query)
        {
            return getColumn(db, query).getValueCount();
        }

        /// <summary>
        /// Returns the query field only for a plain field reference and null otherwise, whatever
        /// the aggregate operator is.
        /// </summary>
        public QueryField getDBFIeld()
        {
            QueryField qf = null;
            if (expression.getExpOp() == ExpOp.DBFIELD)
                qf = expression.getQueryField();
            return qf;
        }

        /// <summary>
        /// Returns 0 for any column that is not a simple COUNT_DISTINCT, without consulting the
        /// expression.
        /// </summary>
        public int getCountForSimpleCountDistinct(
            InMemoryDatabase db,
            InMemoryQuery query)
        {
            if (isSimpleCountDistinct())
                return expression.getCountForSimpleCountDistinct(db, query);

            return 0;
        }

        /// <summary>
        /// Registers each aggregate under its ExpString text, so identical aggregates in different
        /// columns share one entry and the first registration wins. A NONE column searches its
        /// expression for nested aggregates instead. Any operator without a case throws. errors is
        /// cleared first and is only filled by the NONE path.
        /// </summary>
        public void compileAggExpressions(
          InMemoryDatabase db,
          InMemoryQuery q,
          Dictionary<String, AggExpression> aggExps,
          out String errors
          )
        {

            errors = "";

            switch (agg)
            {
                case AggOp.SUM:
                case AggOp.MIN:
                case AggOp.MAX:
                case AggOp.COUNT:
                case AggOp.COUNT_DISTINCT:
                case AggOp.AVG:
                case AggOp.SUM_DISTINCT:
                case AggOp.MODE:
                case AggOp.PERCENTILE_CONT:
                case AggOp.PERCENTILE_DISC:
                case AggOp.GROUP_CONCAT:
                    {
                        // The same text is later looked up in GenerateSimplifiedAgg, so both
                        // methods must build the key the same way. Because the key includes the
                        // over clause, SUM(x) and SUM(x) OVER (...) are separate entries.
                        String aggExpIndex = ExpString();
                        if (!aggExps.ContainsKey(aggExpIndex))
                            aggExps.Add(aggExpIndex,
                               new AggExpression(agg, expression,expression2,overClause));
                    }
                    break;
                case AggOp.NONE:
                    expression.compileAggExpressions(db, q, aggExps, out errors);
                    break;

                default:
                    throw new Exception("CompileAggExpressions - Not Implemented");

            }


        }

        /// <summary>
        /// For a windowed column, the over clause registers its own aggregates and the inner
        /// aggregate is added without its over clause. The key comes from AggExpression.ToString,
        /// but the stored entry is built from clones of expression and expression2, so later
        /// rewrites of this column do not alter the registered aggregate. Without an over clause
        /// the expression tree is searched.
        /// </summary>
        public void compileOverAggExpressions(
            Dictionary<String, AggExpression> aggExps)
        {
            if (overClause != null)
            {
                overClause.compileOverAggExpressions(aggExps);

                AggExpression newAgg =
                 new AggExpression(agg, expression, expression2, null);

                String tKey = newAgg.ToString();

                if (!aggExps.ContainsKey(tKey))
                {
                    aggExps.Add(tKey,
                     new AggExpression(
                           agg,
                           Expression.Clone(expression),
                           Expression.Clone(expression2), null)
                       );
                }

            }
            else
                expression.compileOverAggExpressions(aggExps);
        }


        /// <summary>
        // This function is used to determine whether we
        // need to create a temp table or not.  If this
        // function returns true then we have to create a temp 
        // table.  This function returns true if there
        // is an aggregate that is more complex than a "SUM" or
        // if there is an over clause that is more complex than
        // a Last or LastA Over Clause
        //
        // for example
        //
        // select
        //    account ,
        //    amt,
        //    sum(amt),
        //    sum(last(amt) over (partition by account ),
        //    sum(lastA(amt) over (partition by account ),
        //    sum(lastA(amt*2) over (partition by account ) 
        //    from
        //       txn
        // group by account
        //
        // sum(amt) is not simple
        // sum(last(amt) over (partition by account ) is not simple
        // sum(last(amt) over (partition by account ) is simple
        // sum(lastA(amt) over (partition by account ) is simple
        // sum(lastA(amt*2) over (partition by account ) is not simple

        /// </summary>
        public bool containsComplexAgg()
        {
            // Only a NONE column is inspected, so a column that is itself an aggregate always
            // returns false here. The over clause is consulted only when the expression alone is
            // not complex.
            bool value = false;
            if (agg == AggOp.NONE)
            {
                value = expression.ContainsComplexAgg();
                if ((overClause != null) && (value==false))
                    value = overClause.containsComplexAgg();
            }
            return value;
        }

        /// <summary>
        // This function is used to determine whether our SelectColumn must be
        // processed differently in ParallelGroupSim.cs.  
        // This function returns true if there
        // is any Count or Sum operators 
        //
        /// </summary>
       
        public bool containsAgg()
        {
            // The listed direct aggregates return true and NONE defers to containsComplexAgg.
            // Operators not listed reach the default case and throw.
            switch (agg)
            {
                case AggOp.SUM:
                case AggOp.MIN:
                case AggOp.MAX:
                case AggOp.COUNT:
                case AggOp.COUNT_DISTINCT:
                case AggOp.SUM_DISTINCT:
                case AggOp.MODE:
                case AggOp.PERCENTILE_CONT:
                case AggOp.PERCENTILE_DISC:
                case AggOp.GROUP_CONCAT:
                    return  true;
                case AggOp.NONE:
                    return containsComplexAgg();
                default:
                    throw new Exception("SelectColumn.ContainsAgg - Not Implemented");
            }
        }
       


        /// <summary>
        /// Builds a replacement column for a pass that reads precomputed aggregates. An aggregate
        /// column becomes a field reference named _agg&lt;index&gt;, with the index found under its
        /// ExpString key. A NONE column has its nested aggregates rewritten by the expression. The
        /// output name is carried over in both cases.
        /// </summary>
        public SelectColumn GenerateSimplifiedAgg(
          Dictionary<String, int> aggExpIndexes,
          Dictionary<String, Expression> columnExpDict
        )
        {

            SelectColumn output = new SelectColumn();


            // The simplified over clause is attached first, but the aggregate branch below clears
            // it again, so only NONE columns keep a window after simplification.
            if (overClause != null)
            {
                OverClause output_oc = overClause.GenerateSimplifiedAgg(aggExpIndexes, columnExpDict);

                output.overClause = output_oc;

            }

            if (agg == AggOp.NONE)
            {

                Expression output_exp = expression.GenerateSimplifiedAgg(
                  aggExpIndexes, columnExpDict);

                output.setSimpleExpression(output_exp);

            }
            else
            {

                String keyAggregate = ExpString();
                // The dictionary indexer throws KeyNotFoundException if the key is missing, so the
                // aggregate must have been assigned an index under the same ExpString text. For
                // example, index 3 produces the field _agg3.
                int index = aggExpIndexes[keyAggregate];
                QueryField qf = new QueryField();
                qf.field = "_agg" + index.ToString();
                Expression tempExp = new Expression();
                tempExp.setDBField(qf);
                output.setSimpleExpression(tempExp);
                output.overClause = null;

            }


            output.setOutputName(outputName);

            return output;
        }

        /// <summary>
        /// Replaces occurrences of the expression text expToSimplify with the field newQF. An exact
        /// case-insensitive match on the whole expression replaces it outright. A longer expression
        /// is rewritten inside only when a trial on a clone succeeds and leaves at most one field.
        /// The over clause is always processed as well.
        /// </summary>
        public void SimplifyQueryHelper(
           String expToSimplify,
           QueryField newQF
        )
        {
            // This local hides the field of the same name. getExpression returns the field's
            // object, so changes made through it reach the column.
            Expression expression = getExpression();
            String expString = expression.ToString();
            if (String.Compare(expString, expToSimplify
               , StringComparison.OrdinalIgnoreCase) == 0)
            {

                Expression newExp = new Expression();
                newExp.setDBField(newQF);

                resetExpression(newExp);

            }
            else if (expString.Length > expToSimplify.Length)
            {
                Expression tempExp = Expression.Clone(expression);
                bool tempValue = tempExp.SimplifyQueryHelper(
                   expToSimplify, newQF);
                // The && operators short-circuit, so the real expression is only changed once the
                // clone trial has passed both checks. A rewrite that would leave two or more
                // fields is never applied. The cache is reset afterwards because the text has
                // changed.
                if ((tempValue == true)
                  && (tempExp.countExpFields() <= 1)
                  && (expression.SimplifyQueryHelper(expToSimplify, newQF)==true)
                  )
                {
                    cachedExpString = "";
                    cachedExpStringSetup = false;
                }
            }

            if (overClause != null)
            {
                overClause.SimplifyQueryHelper(expToSimplify, newQF);
            }
        }

        /// <summary>
        /// Swaps in a new expression and drops expression2 and aggExpression3, so percentile or
        /// separator arguments do not outlive the expression they belonged to. agg and overClause
        /// are left unchanged.
        /// </summary>
        public void resetExpression(
         Expression p_expression
        )
        {
            
            expression = p_expression;
            cachedExpStringSetup = false;
            expression2 = null;
            aggExpression3 = null;
        }

        /// <summary>
        /// Changes only the operator. The cached text is not reset here; removeUnnecessaryMax
        /// resets it itself after calling this.
        /// </summary>
        public void changeAggExpression(AggOp newop)
        {
            agg = newop;
        }

        /// <summary>
        /// Copies the operator and argument, then promotes a distinct argument. For example,
        /// COUNT(DISTINCT x) becomes COUNT_DISTINCT and SUM(DISTINCT x) becomes SUM_DISTINCT. The
        /// over clause is replaced only when the source has one. expression2 is taken only for the
        /// percentiles and GROUP_CONCAT, where it holds the fraction or the separator.
        /// </summary>
        public void setAggExpression(AggExpression aggExp)
        {
            agg = aggExp.op;
            expression = aggExp.expression;


            if ((expression.isDistinct()) && (agg == AggOp.COUNT))
                agg = AggOp.COUNT_DISTINCT;

            if ((expression.isDistinct()) && (agg == AggOp.SUM))
                agg = AggOp.SUM_DISTINCT;

            if (aggExp.overClause != null)
                overClause = aggExp.overClause;

            if (agg == AggOp.PERCENTILE_CONT || agg == AggOp.PERCENTILE_DISC || agg == AggOp.GROUP_CONCAT)
                expression2 = aggExp.expression2;
        }

        public AggOp getAggOp()
        {
            return agg;
        }

        public bool isSelectAll()
        {
            return ((expression.getExpOp() == ExpOp.SELECT_ALL)) ? true : false;
        }

        public String getSelectAllAlias()
        {
            return expression.getSelectAllAlias();
        }

        /// <summary>
        /// Builds the canonical text of the column. The text serves as the aggregate dictionary key
        /// in compileAggExpressions and GenerateSimplifiedAgg, and as the search text in
        /// convertToNull and simplifyGroupingFunction. SUM, MIN, MAX, COUNT and COUNT_DISTINCT
        /// append the expression's group-by-having text, and the distinct forms include their WHERE
        /// condition, so aggregates differing in those parts get separate keys.
        /// </summary>
        public String ExpString()
        {
            String returnStr;
            if (cachedExpStringSetup == false)
            {
                if (isSelectAll())
                {
                    returnStr = "*";
                }
                else
                {
                    switch (agg)
                    {
                        case AggOp.NONE:
                            returnStr = expression.ToString();
                            break;
                        case AggOp.SUM:
                            returnStr = "SUM ( " + expression.ToString();
                            {
                                String havingStr = expression.getGroupByHavingString();
                                if (havingStr != null)
                                    returnStr = returnStr + " " + havingStr;
                            }
                            returnStr = returnStr + " ) ";
                            break;
                        case AggOp.MIN:
                            returnStr = "MIN ( " + expression.ToString();
                            {
                                String havingStr = expression.getGroupByHavingString();
                                if (havingStr != null)
                                    returnStr = returnStr + " " + havingStr;
                            }
                            returnStr = returnStr + " ) ";
                            break;
                        case AggOp.MAX:
                            returnStr = "MAX ( " + expression.ToString();
                            {
                                String havingStr = expression.getGroupByHavingString();
                                if (havingStr != null)
                                    returnStr = returnStr + " " + havingStr;
                            }
                            returnStr = returnStr + " ) ";
                            break;
                        case AggOp.COUNT:
                            returnStr = "COUNT ( " + expression.ToString();
                            {
                                String havingStr = expression.getGroupByHavingString();
                                if (havingStr != null)
                                    returnStr = returnStr + " " + havingStr;
                            }
                            returnStr = returnStr + " ) ";
                            break;
                        case AggOp.AVG:
                            returnStr = "AVG ( " + expression.ToString() + " ) ";
                            break;

                        case AggOp.MODE:
                            returnStr = "MODE ( " + expression.ToString() + " ) ";
                            break;
                        case AggOp.PERCENTILE_DISC:
                            // The percentile text lists expression2 (the fraction) first and
                            // expression (the ORDER BY value) second, which is the reverse of how
                            // the fields are stored. expression2 is dereferenced here without a
                            // null check.
                            returnStr = "PERCENTILE_DISC ( " + expression2.ToString() + " ) WITHIN GROUP ( ORDER BY " + expression.ToString() + ") ";
                            break;
                        case AggOp.PERCENTILE_CONT:
                            returnStr = "PERCENTILE_CONT ( " + expression2.ToString() + " ) WITHIN GROUP ( ORDER BY " + expression.ToString() + ") ";
                            break;
                        case AggOp.GROUP_CONCAT:
                            if ( expression2 == null)
                                returnStr = "GROUP_CONCAT ( " + expression.ToString() + " ) ";
                            else
                                returnStr = "GROUP_CONCAT ( " + expression.ToString() + " SEPARATOR " + expression2.ToString() + ") ";
                            break;

                        case AggOp.COUNT_DISTINCT:
                            returnStr = "COUNT ( DISTINCT " + expression.ToString();
                            if (expression.getWhere() != null)
                                returnStr = returnStr + " WHERE " + expression.getWhere().ToString();
                            {
                                String havingStr = expression.getGroupByHavingString();
                                if (havingStr != null)
                                    returnStr = returnStr + " " + havingStr;
                            }
                            returnStr = returnStr + " ) ";
                            break;
                        case AggOp.SUM_DISTINCT:
                            returnStr = "SUM ( DISTINCT " + expression.ToString();
                            if (expression.getWhere() != null)
                                returnStr = returnStr + " WHERE " + expression.getWhere().ToString();

                            returnStr = returnStr + " ) ";
                            break;

                        default:
                            returnStr = "SelectColumn.ExpString Not Impl.";
                            break;

                    }


                    // A windowed SUM, MIN or MAX wraps the text built so far, for example "SUM (
                    // <inner>) <over clause>". RANK and DENSE_RANK discard the inner text
                    // entirely, and OverOp.NONE leaves it unchanged.
                    if (overClause != null)
                    {
                        switch (overClause.op)
                        {
                            case OverOp.NONE:
                                break;
                            case OverOp.SUM:
                                returnStr = "SUM ( " + returnStr + ") " + overClause.ToString();
                                break;
                            case OverOp.MIN:
                                returnStr = "MIN ( " + returnStr + ") " + overClause.ToString();
                                break;
                            case OverOp.MAX:
                                returnStr = "MAX ( " + returnStr + ") " + overClause.ToString();
                                break;
                            case OverOp.RANK:
                                returnStr = "RANK () " + overClause.ToString();
                                break;
                            case OverOp.DENSE_RANK:
                                returnStr = "DENSE_RANK () " + overClause.ToString();
                                break;
                        }
                    }
                }

                // The text is stored on every rebuild, but reuse happens only while
                // cachedExpStringSetup is true.
                cachedExpString = returnStr;
            }  // end of cached if
            else
                returnStr = cachedExpString;

            return returnStr;
        }

        /// <summary>
        /// For example, destVariable v, a SUM over amt and alias total give text of the form "v =
        /// SUM ( amt ) AS [total]".
        /// </summary>
        public override String ToString()
        {
            String returnStr = ExpString();

            if (destVariable != null)
            {
                returnStr = destVariable + " = " + returnStr;
            }

            if (outputName != null)
                returnStr += " AS [" + outputName + "]";

            return returnStr;
        }

        public void setDestVariable(String destVariable)
        {
            this.destVariable = destVariable;
        }

        public String getDestVariable()
        {
            return destVariable;
        }

        public bool containsDestVariable()
        {
            return (destVariable != null);
        }

        /// <summary>
        /// Emits code that merges two partial hash sets into var1 through
        /// ParallelHelper.mergeHashSet. The element type matches the set type chosen in
        /// genComplexCountDistinctSetup.
        /// </summary>
        public string getReduceComplexCountDistinct(String var1, String var2)
        {
            return var1 + "=ParallelHelper.mergeHashSet<" +
                Extensions.getDataTypeCSWithoutNullable(expression.expData) +
                ">(" + var1 + "," + var2 + ");";
        }
        public string getReduceListDistinct(String var1, String var2,SumDistinctList distinctList)
        {
            return var1 + "=ParallelHelper.mergeHashSet<" +
                distinctList.groupType +
                ">(" + var1 + "," + var2 + ");";
        }
        public string getReduceSimpleStatsList(String var1, String var2,String datatype)
        {
            return var1 + "=ParallelHelper.mergeList<" +datatype+ 
                ">(" + var1 + "," + var2 + ");";
        }

        /// <summary>
        /// Emits "if (better) var1=var2;" for MIN or MAX, choosing the comparison from the type. A
        /// field value is compared directly but never accepted when it equals nullVar, and it
        /// always replaces an accumulator still equal to nullVar. Nullable numbers, dates and guids
        /// use the IRDB_Min and IRDB_Max helpers, and non-simple strings use IRDB_MinS and
        /// IRDB_MaxS. Any other type yields an empty string.
        /// </summary>
        public String getCodeFragmentMinMax(String var1, String var2, String nullVar)
        {
            String returnStr = "";
            if ((Extensions.IsNumeric(expData))
                    || (Extensions.IsDate(expData))
                    || (isSimpleString())
                    || (isDBField())
                    || (Extensions.IsGuid(expData))
                    )
            {
                String compOp = "<";
                if (agg == AggOp.MAX)
                    compOp = ">";

                if (isDBField())
                {
                    // For MAX with values v, accumulator a and marker n, this reads "if ( (v>a &&
                    // v!=n) || (a==n)) a=v;". The accumulator therefore starts from the first real
                    // value and ignores markers.
                    returnStr = returnStr + " if ( (" + var2 + compOp + var1 +
                   " && " + var2 + "!=" + nullVar + ") || (" + var1 + "==" + nullVar + ")) ";
                }
                else if ((Extensions.isNullableNumericType(expData)) 
                    || (expData == ExpData.DATE_NULL)
                    || (expData == ExpData.GUID_NULL)
                    )
                {
                    compOp = "IRDB_Min";
                    if (agg == AggOp.MAX)
                        compOp = "IRDB_Max";

                    returnStr += " if ( " + var2 + "." + compOp + "( " + var1 + " ) ) ";
                }
                else
                {
                    returnStr = returnStr + " if ( " + var2 + compOp + var1 + ") ";
                }

                returnStr = returnStr + var1 + "=" + var2 + ";";
            }
            else if (expData == ExpData.STRING)
            {
                String compOp = "IRDB_MinS";
                if (agg == AggOp.MAX)
                    compOp = "IRDB_MaxS";

                returnStr += " if ( " + var2 + "." + compOp + "( " + var1 + " ) ) " + var1 + "=" + var2 + ";";
            }

            return returnStr;
        }


        public ExpData getExpData()
        {
            return expData;
        }

        /// <summary>
        /// Does nothing when the old and new types differ only in nullability. Otherwise the column
        /// is wrapped in a conversion function. An aggregate is first packed into an aggregate
        /// node, so the column becomes NONE over convert(aggregate). A NONE column wraps its
        /// expression directly. In both cases expData ends as newType.
        /// </summary>
        public void updateDataType(ExpData newType)
        {
            if (Extensions.removeNullableType(expData) == Extensions.removeNullableType(newType))
                return;

            FuncOp_1P funcOp = Extensions.getConversionFunction(newType);

            switch (agg)
            {
                case AggOp.SUM:
                case AggOp.COUNT:
                case AggOp.COUNT_DISTINCT:
                case AggOp.AVG:
                case AggOp.MIN:
                case AggOp.MAX:
                case AggOp.SUM_DISTINCT:
                case AggOp.MODE:
                case AggOp.PERCENTILE_CONT:
                case AggOp.PERCENTILE_DISC:
                case AggOp.GROUP_CONCAT:
                    {
                        Expression tempExp = new Expression();
                        AggExpression aggExp = new AggExpression(agg, expression, expression2, null);
                        tempExp.setAggExpression(aggExp);
                        expression = new Expression();
                        expression.setFuncOp_1P(funcOp, tempExp);
                        agg = AggOp.NONE;
                    }
                    break;
                case AggOp.NONE:
                    {
                        Expression tempExp = new Expression();
                        tempExp.setFuncOp_1P(funcOp, expression);
                        expression = tempExp;
                        expData = newType;
                    }
                    break;
                default:
                    throw new Exception("SelectColumn.UpdateDataType - Not Implemented");
            }

            expData = newType;
        }



        /// <summary>
        /// Combines the current value fragment with the value-count marker from
        /// getValueCountFragment and emits the MIN or MAX update.
        /// </summary>
        public String getCodeFragmentMinMax(
          String var1,
          InMemoryDatabase db,
          InMemoryQuery q
          )
        {
            String code = getCodeFragment(db, q);

            return getCodeFragmentMinMax(var1,
               code,
               getValueCountFragment(db, q));


        }

        /// <summary>
        /// Only field-based columns have a cross-reference. Every other column emits the literal
        /// null.
        /// </summary>
        public String getSimpleCodeXrefColumn(
          InMemoryDatabase db,
          InMemoryQuery q
          )
        {
            if ((isSimpleString()) ||
              (isDBField()) || (isSimpleStatsList())
              )
                return expression.getSimpleCodeXrefColumn(db, q);
            else
                return "null";
        }

        public String getSimpleCodeCompiledVarArrColumn(
          InMemoryDatabase db,
          InMemoryQuery q
          )
        {
            if ((isSimpleString()) ||
              (isDBField()) || (isSimpleStatsList()) 
              )
                return expression.getSimpleCodeCompiledVarArrColumn(db, q);
            else
                return "null";
        }

        /// <summary>
        /// Returns the expression's value-count fragment only for simple columns whose operator is
        /// MIN, MAX, MODE, a percentile or GROUP_CONCAT. Otherwise it returns an empty string.
        /// getCodeFragmentMinMax uses the result as its missing-value marker.
        /// </summary>
        public String getValueCountFragment(
          InMemoryDatabase db,
          InMemoryQuery q
          )
        {
            String returnStr = "";

            if ((isSimpleString()) ||
              (isDBField()) ||
              (isSimpleStatsList()))
            {
                if ((agg == AggOp.MIN)
                  || (agg == AggOp.MAX) || (agg == AggOp.MODE) ||
                  (agg == AggOp.PERCENTILE_CONT) ||
                  (agg == AggOp.PERCENTILE_DISC) ||
                  (agg == AggOp.GROUP_CONCAT))
                    returnStr = expression.getValueCountFragment(db, q);
            }

            return returnStr;
        }

        /// <summary>
        /// After the expression simplifies its nullable parts, the nullable flag on the SUM result
        /// is dropped if the argument is no longer nullable. For example, a LONG_NULL result
        /// becomes LONG.
        /// </summary>
        public void simplifyNullableSumTypes()
        {
            if (agg == AggOp.SUM)
            {
                expression.simplifyNullableSumTypes();

                if (expression.expData.isNullableType() == false)
                    expData = Extensions.removeNullableType(expData);
            }
        }

        /// <summary>
        /// Simple columns emit the compact field fragment. Other columns emit the full expression
        /// fragment for SUM, MIN, MAX and NONE, and the placeholder text Not Impl for any other
        /// operator.
        /// </summary>
        public String getCodeFragment(
          InMemoryDatabase db,
          InMemoryQuery q
          )
        {
            String returnStr = "";

            if ((isSimpleString()) ||
              (isDBField()))
            {
                returnStr = expression.getSimpleCodeFragment(db, q);
            }
            else
            {
                switch (agg)
                {
                    case AggOp.SUM:
                        returnStr = expression.getCodeFragment(db, q, false);
                        break;
                    case AggOp.MIN:
                        returnStr = expression.getCodeFragment(db, q, false);
                        break;
                    case AggOp.MAX:
                        returnStr = expression.getCodeFragment(db, q, false);
                        break;
                    case AggOp.NONE:
                        returnStr = expression.getCodeFragment(db, q, false);
                        break;
                    default:
                        returnStr = "Not Impl";
                        break;
                }
            }

            return returnStr;
        }

        /// <summary>
        /// Counts parameters in the main expression only, and only for the listed operators. Any
        /// other operator yields 0.
        /// </summary>
        public int countQueryParams()
        {
            int tempValue = 0;
            if ((agg == AggOp.SUM) ||
              (agg == AggOp.MIN) ||
              (agg == AggOp.MAX) ||
              (agg == AggOp.NONE) ||
              (agg == AggOp.COUNT) ||
              (agg == AggOp.COUNT_DISTINCT) ||
              (agg == AggOp.AVG) ||
              (agg == AggOp.SUM_DISTINCT))
            {
                tempValue = expression.countQueryParams();
            }
            return tempValue;
        }

        /// <summary>
        /// count is passed by reference, so the position advanced inside the expression is visible
        /// to the caller when it moves on to the next column.
        /// </summary>
        public void substituteParams(
          List<QueryParam> paramList,
          ref int count
          )
        {
            if ((agg == AggOp.SUM) ||
              (agg == AggOp.MIN) ||
              (agg == AggOp.MAX) ||
              (agg == AggOp.NONE) ||
              (agg == AggOp.COUNT) ||
              (agg == AggOp.COUNT_DISTINCT) ||
              (agg == AggOp.AVG) ||
              (agg == AggOp.SUM_DISTINCT) ||
              (agg == AggOp.MODE) ||
              (agg == AggOp.PERCENTILE_DISC) ||
              (agg == AggOp.PERCENTILE_CONT) ||
              (agg == AggOp.GROUP_CONCAT))
            {
                expression.substituteParams(paramList, ref count);
            }
        }

        public void substituteQF(
          QueryField qf,
          Expression newExp
          )
        {
            if ((agg == AggOp.SUM) ||
              (agg == AggOp.MIN) ||
              (agg == AggOp.MAX) ||
              (agg == AggOp.NONE) ||
              (agg == AggOp.COUNT) ||
              (agg == AggOp.COUNT_DISTINCT) ||
              (agg == AggOp.AVG) ||
              (agg == AggOp.SUM_DISTINCT) ||
              (agg == AggOp.MODE) ||
              (agg == AggOp.PERCENTILE_DISC) ||
              (agg == AggOp.PERCENTILE_CONT) ||
              (agg == AggOp.GROUP_CONCAT))
            {
                expression.substituteQF(qf, newExp);
            }
        }
        public void substituteQFTable
        (
          String aliasName,
          String oldTableName,
          String newTableName
        )
        {
            if ((agg == AggOp.SUM) ||
              (agg == AggOp.MIN) ||
              (agg == AggOp.MAX) ||
              (agg == AggOp.NONE) ||
              (agg == AggOp.COUNT) ||
              (agg == AggOp.COUNT_DISTINCT) ||
              (agg == AggOp.AVG) ||
              (agg == AggOp.SUM_DISTINCT) ||
              (agg == AggOp.MODE) ||
              (agg == AggOp.PERCENTILE_DISC) ||
              (agg == AggOp.PERCENTILE_CONT) ||
              (agg == AggOp.GROUP_CONCAT))
            {
                expression.substituteQFTable(
                  aliasName,
                  oldTableName,
                  newTableName);
            }
        }

        /// <summary>
        /// Compiles expression, expression2, aggExpression3 and the over clause in that order, and
        /// stops at the first one that reports an error. That message is left in errors.
        /// </summary>
        public void compileExpFields(
            InMemoryDatabase db,
            InMemoryQuery q,
            Dictionary<String, QueryField> expfields,
            out String errors,
            bool validateQF,
            bool setQueryFieldIndexes
            )
        {
            errors = "";

            expression.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
            if (errors.Length > 0)
                return;

            if (expression2 != null)
            {
                expression2.compileExpFields(db, q, expfields, out errors,
                   validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                    return;
            }

            if (aggExpression3 != null)
            {
                aggExpression3.compileExpFields(db, q, expfields, out errors,
                   validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                    return;
            }


            if (overClause != null)
            {
                overClause.compileExpFields(db, q, expfields, out errors,
                   validateQF, setQueryFieldIndexes);
                if (errors.Length > 0)
                    return;

            }
        }

        /// <summary>
        /// Visits the same four parts as compileExpFields, skipping those that are null. No errors
        /// are reported.
        /// </summary>
        public void compileCorrelatedExpFields(
            InMemoryDatabase db,
            InMemoryQuery q,
            Dictionary<String, QueryField> correlatedExpfields
            )
        {
            expression.compileCorrelatedExpFields(db, q, correlatedExpfields);

            if (expression2 != null)
                expression2.compileCorrelatedExpFields(db, q, correlatedExpfields);

            if (aggExpression3 != null)
                aggExpression3.compileCorrelatedExpFields(db, q, correlatedExpfields);

            if (overClause != null)
                overClause.compileCorrelatedExpFields(db, q, correlatedExpfields);

        }

        /// <summary>
        /// For the listed operators, registers constants from the main expression, expression2 and
        /// aggExpression3. Operators not listed leave the constants untouched.
        /// </summary>
        public void compileConstFields(
          ConstantDictionaryList constants
          )
        {
            if ((agg == AggOp.SUM) ||
              (agg == AggOp.MIN) ||
              (agg == AggOp.MAX) ||
              (agg == AggOp.NONE) ||
              (agg == AggOp.AVG) ||
              (agg == AggOp.COUNT_DISTINCT) ||
              (agg == AggOp.SUM_DISTINCT)||
              (agg == AggOp.MODE) ||
              (agg == AggOp.PERCENTILE_DISC) ||
              (agg == AggOp.PERCENTILE_CONT) ||
              (agg == AggOp.GROUP_CONCAT))
            {
                expression.compileConstFields(constants);

                if (expression2 != null)
                {
                    expression2.compileConstFields(constants);
                }

                if (aggExpression3!=null)
                {
                    aggExpression3.compileConstFields(constants);
                }
            }
        }

       

        /// <summary>
        /// Resets the table alias in the same three expression parts as compileConstFields, under
        /// the same operator list.
        /// </summary>
        public void resetQFTable(
          String aliasToReset
          )
        {
            if ((agg == AggOp.SUM) ||
               (agg == AggOp.MIN) ||
               (agg == AggOp.MAX) ||
               (agg == AggOp.NONE) ||
               (agg == AggOp.AVG) ||
               (agg == AggOp.COUNT_DISTINCT) ||
               (agg == AggOp.SUM_DISTINCT)||
               (agg == AggOp.MODE) ||
               (agg == AggOp.PERCENTILE_DISC) ||
               (agg == AggOp.PERCENTILE_CONT) ||
               (agg == AggOp.GROUP_CONCAT))
            {
                expression.resetQFTable(aliasToReset);

                if (expression2 != null)
                {
                    expression2.resetQFTable(aliasToReset);
                }

                if (aggExpression3!=null)
                {
                    aggExpression3.resetQFTable(aliasToReset);
                }
            }
        }


        

        /// <summary>
        /// Clears cached indexes in the main expression, expression2 and aggExpression3 for the
        /// listed operators.
        /// </summary>
        public void resetIndexes()
        {
            if ((agg == AggOp.SUM) ||
               (agg == AggOp.MIN) ||
               (agg == AggOp.MAX) ||
               (agg == AggOp.NONE) ||
               (agg == AggOp.AVG) ||
               (agg == AggOp.COUNT_DISTINCT) ||
               (agg == AggOp.SUM_DISTINCT) ||
               (agg == AggOp.MODE ) ||
               (agg == AggOp.PERCENTILE_DISC ) ||
               (agg == AggOp.PERCENTILE_CONT ) ||
               (agg == AggOp.GROUP_CONCAT))
            {
                expression.resetIndexes();

                if (expression2 != null)
                {
                    expression2.resetIndexes();
                }

                if (aggExpression3!=null)
                {
                    aggExpression3.resetIndexes();
                }
            }
        }



        /// <summary>
        /// Only a NONE column can become constant. An aggregate over a constant still compiles its
        /// argument but leaves isConstant false, so its accumulator code is still generated.
        /// </summary>
        public void compileConstExp(DictionaryList constExp)
        {
            if ((agg == AggOp.SUM) ||
                (agg == AggOp.MIN) ||
                (agg == AggOp.MAX) ||
                (agg == AggOp.AVG) ||
                (agg == AggOp.COUNT_DISTINCT) ||
                (agg == AggOp.SUM_DISTINCT) ||
                (agg == AggOp.MODE) ||
                (agg == AggOp.PERCENTILE_DISC) ||
                (agg == AggOp.PERCENTILE_CONT) ||
                (agg == AggOp.GROUP_CONCAT))
            {
                expression.compileConstExp(constExp);
            }
            else if (agg == AggOp.NONE)
            {
                isConstant = expression.compileConstExp(constExp);
            }
        }

        /// <summary>
        /// Returns a cast only for SHORT and SHORT_NULL results and an empty string for every other
        /// type.
        /// </summary>
        public String getDatatypeCast()
        {
            String returnStr = "";
            if (expData == ExpData.SHORT)
                returnStr = "(short)";


            if (expData == ExpData.SHORT_NULL)
                returnStr = "(short?)";

            return returnStr;

        }

        
        public void resetExpData()
        {
            expData = ExpData.UNDEF;
        }

        /// <summary>
        /// Derives expData from the compiled argument types. Returns an empty string on success or
        /// an error message, and every failure path leaves expData UNDEF. expression is compiled
        /// before expression2. A parameter constant in either of them is rejected as an unsupported
        /// location.
        /// </summary>
        public String compileExpData(InMemoryDatabase db, InMemoryQuery q)
        {
            String returnStr;

            returnStr = expression.compileExpData(db, q, false);
            if (expression.expData == ExpData.PARAM_CONST)
            {
                expData = ExpData.UNDEF;
                return "A Parameter is in an unsupported location";
            }
            else if (returnStr.Length > 0)
            {
                expData = ExpData.UNDEF;
                return returnStr;
            }

            if (expression2 != null)
            {
                returnStr = expression2.compileExpData(db, q, false);
                if (expression2.expData == ExpData.PARAM_CONST)
                {
                    expData = ExpData.UNDEF;
                    return "A Parameter is in an unsupported location";
                }
                else if (returnStr.Length > 0)
                {
                    expData = ExpData.UNDEF;
                    return returnStr;
                }

            }

            // For example, COUNT and COUNT_DISTINCT give INT whatever the argument, GROUP_CONCAT
            // gives STRING, and MIN, MAX, MODE and NONE keep the argument type.
            switch (agg)
            {
                case AggOp.NONE:
                    expData = expression.expData;
                    break;
                case AggOp.MIN:
                    expData = expression.expData;
                    break;
                case AggOp.GROUP_CONCAT:
                    expData = ExpData.STRING;
                    break;
                case AggOp.MAX:
                    expData = expression.expData;
                    break;
                case AggOp.COUNT:
                    expData = ExpData.INT;
                    break;
                case AggOp.COUNT_DISTINCT:
                    expData = ExpData.INT;
                    break;
                case AggOp.SUM:
                case AggOp.SUM_DISTINCT:
                    {
                        if (!Extensions.IsNumeric(expression.expData))
                        {
                            returnStr = ToString() +
                                  " must have a Numeric Column as Input.";
                            expData = ExpData.UNDEF;
                            break;
                        }
                        else
                        {
                            expData = expression.expData;
                            // Nullability is recorded before it is stripped so the widened type
                            // can be rebuilt with it. For example, SHORT_NULL becomes LONG plus
                            // nullable, SINGLE becomes DOUBLE, and DECIMAL stays DECIMAL.
                            bool isNullable = expData.isNullableNumericType();

                            expData = Extensions.removeNullableType(expData);

                            if (expData == ExpData.DECIMAL)
                                expData = ExpData.DECIMAL;
                            else if (expData == ExpData.SINGLE)
                                expData = ExpData.DOUBLE;
                            else if (expData == ExpData.DOUBLE)
                                expData = ExpData.DOUBLE;
                            else if (expData.IsInteger())
                                expData = ExpData.LONG;

                            expData=Extensions.constructDatatype(expData, isNullable);

                        }

                    }
                    break;
                case AggOp.MODE:
                    {
                        expData = expression.expData;
                    }
                    break;
                case AggOp.PERCENTILE_CONT:
                    {
                        if ((!Extensions.IsNumeric(expression.expData))
                           && (!Extensions.IsDate(expression.expData)))
                        {
                            returnStr = ToString() +
                                " must have a Numeric or Date Column as Input in the Order By Clause.";
                            expData = ExpData.UNDEF;
                            break;
                        }

                        // The check fails only when the fraction is a constant that is not
                        // numeric. A non-constant fraction passes this test.
                        if ((!Extensions.IsNumeric(expression2.expData))
                            && (expression2.isConstant()))
                        {
                            returnStr = ToString() +
                                " must have a numeric constant as its first parameter.";
                            expData = ExpData.UNDEF;
                            break;
                        }

                        // A date ORDER BY value gives a DATE result, and any numeric one gives
                        // DOUBLE.
                        if (Extensions.IsDate(expression.expData))
                            expData = ExpData.DATE;
                        else
                            expData = ExpData.DOUBLE; 
                    }
                    break;
                case AggOp.PERCENTILE_DISC:
                    {
                        if ((!Extensions.IsNumeric(expression2.expData)) 
                            && (expression2.isConstant()))
                        {
                            returnStr = ToString() +
                                " must have a numeric constant as its first parameter.";
                            expData = ExpData.UNDEF;
                            break;
                        }

                        expData = expression.expData;
                    }
                    break;
                default:
                    returnStr = "SelectColumn.compileExpData - Agg OP Not Implmeneted";
                    expData = ExpData.UNDEF;
                    break;
            }


            return returnStr;
        }

        public bool containedInGroupBy(
           InMemoryDatabase db,
           InMemoryQuery q)
        {
            return expression.containedInGroupBy(db, q);
        }

        /// <summary>
        /// Strips every question mark. For example, "int?" becomes "int" and "List&lt;byte&gt;" is
        /// unchanged.
        /// </summary>
        public String getDatatypeAggWithoutNullable(
            InMemoryDatabase db,
            InMemoryQuery query)
        {
            return getDatatypeAgg(db, query).Replace("?", "");
        }

        /// <summary>
        /// Returns the C# type name of the accumulator in generated code. The shape checks come
        /// first, in order: bitmap, hash set, value-code list, typed list, then the raw column
        /// type. Only after those is expData mapped to a scalar type. Dates are accumulated as
        /// double and simple strings as int codes. Anything unmatched falls back to double.
        /// </summary>
        public String getDatatypeAgg(
            InMemoryDatabase db,
            InMemoryQuery query)
        {
            String returnStr = "double";

            if (isSimpleDistinct())
                returnStr = "int[]";
            else if (isComplexDistinct())
                returnStr = "HashSet<" + Extensions.getDataTypeCSWithoutNullable(expression.expData) + ">";
            else if (isListDistinct())
                returnStr = "HashSet<" + compCardDatatype + ">";
            else if (isSimpleStatsList())
            {
                int kk = GetCDValueCount(db, query);

                // The width is picked from the column's value count. For example, 200 values use
                // List<byte>, 300 use List<ushort> and 70000 use List<int>. Both bounds are
                // strict, so every code up to the count itself fits the chosen type.
                if (kk < 255)
                    returnStr = "List<byte>";
                else if (kk < 65535)
                    returnStr = "List<ushort>";
                else
                    returnStr = "List<int>";
            }
            else if (isComplexStatsList())
                returnStr = "List<" + Extensions.getDataTypeCSWithoutNullable(expression.expData) + ">";
            else if (isDBField())
            {
                // There are instances where the inmemory column is null
                // This happens when the query is inside of the ctas function
                // and the query uses a created table.  it is not a valid
                // type are runtime, so i am defaulting to int.
                InMemoryColumnBase c_column = getColumn(db, query);
                // The column can be missing when the query runs against a table created in the
                // same program. In that case int is assumed so code generation can continue.
                if (c_column != null)
                    returnStr = c_column.getCompiledQueryValueType();
                else
                    returnStr = "int";
            }
            else
            {
                switch (expData)
                {
                    case ExpData.BOOLEAN:
                        returnStr = "bool";
                        break;
                    case ExpData.BOOLEAN_NULL:
                        returnStr = "bool?";
                        break;
                    case ExpData.INT:
                        // SUM over int, short or byte widens to long, matching the LONG result
                        // that compileExpData assigns. Other operators keep the narrow type.
                        if (agg == AggOp.SUM)
                            returnStr = "long";
                        else
                            returnStr = "int";
                        break;
                    case ExpData.INT_NULL:
                        if (agg == AggOp.SUM)
                            returnStr = "long?";
                        else
                            returnStr = "int?";
                        break;
                    case ExpData.SHORT:
                        if (agg == AggOp.SUM)
                            returnStr = "long";
                        else
                            returnStr = "short";
                        break;
                    case ExpData.SHORT_NULL:
                        if (agg == AggOp.SUM)
                            returnStr = "long?";
                        else
                            returnStr = "short?";
                        break;
                    case ExpData.BYTE:
                        if (agg == AggOp.SUM)
                            returnStr = "long";
                        else
                            returnStr = "byte";
                        break;
                    case ExpData.BYTE_NULL:
                        if (agg == AggOp.SUM)
                            returnStr = "long?";
                        else
                            returnStr = "byte?";
                        break;
                    case ExpData.BYTE_ARRAY:
                        returnStr = "byte []";
                        break;

                    case ExpData.LONG:
                        returnStr = "long";
                        break;

                    case ExpData.LONG_NULL:
                        if (agg == AggOp.SUM)
                            returnStr = "long?";
                        else
                            returnStr = "long?";
                        break;

                    case ExpData.DECIMAL:
                        returnStr = "decimal";
                        break;
                    case ExpData.DECIMAL_NULL:
                        if (agg == AggOp.SUM)
                            returnStr = "decimal?";
                        else
                            returnStr = "decimal?";
                        break;
                    case ExpData.SINGLE:
                        returnStr = "float";
                        break;
                    case ExpData.SINGLE_NULL:
                        if (agg == AggOp.SUM)
                            returnStr = "float?";
                        else
                            returnStr = "float?";
                        break;
                    case ExpData.DOUBLE:
                        returnStr = "double";
                        break;
                    case ExpData.DOUBLE_NULL:
                        if (agg == AggOp.SUM)
                            returnStr = "double?";
                        else
                            returnStr = "double?";
                        break;
                    case ExpData.STRING:
                        if (isSimpleString())
                            returnStr = "int";
                        else
                            returnStr = "String";
                        break;
                    case ExpData.DATE:
                        returnStr = "double";
                        break;
                    case ExpData.DATE_NULL:
                        returnStr = "double?";
                        break;
                    case ExpData.GUID:
                        returnStr = "Guid";
                        break;
                    case ExpData.GUID_NULL:
                        returnStr = "Guid?";
                        break;
                    case ExpData.VECTOR_FLOAT:
                        returnStr = "VectorFloat";
                        break;
                        case ExpData.NULL:
                        returnStr = "int?";
                        break;
                    default:
                        break;
                }
            }

            return returnStr;
        }

        /// <summary>
        /// Type of the raw-value overflow list that holds simple-distinct values before they move
        /// to a bitmap, using the same width thresholds as stats lists. Empty for any other column.
        /// </summary>
        public String getDatatypeAgg2(
            InMemoryDatabase db,
            InMemoryQuery query)
        {
            String returnStr = "";

            if (isSimpleDistinct())
            {
                int kk = GetCDValueCount(db, query);
                if (kk < 255)
                    returnStr = "List<byte>";
                else if (kk < 65535)
                    returnStr = "List<ushort>";
                else
                    returnStr = "List<int>";
            }

            return returnStr;
        }

        /// <summary>
        /// Element type of the stats list. Simple lists hold value codes, sized with the same
        /// thresholds as getDatatypeAgg, and complex lists hold the argument's non-nullable type.
        /// </summary>
        public String getDataTypeStatsList(
            InMemoryDatabase db,
            InMemoryQuery query)
        {
            String returnStr = "";

            if (isSimpleStatsList())
            {
                int kk = GetCDValueCount(db, query);

                if (kk < 255)
                    returnStr = "byte";
                else if (kk < 65535)
                    returnStr = "ushort";
                else
                    returnStr = "int";
            }
            else if (isComplexStatsList())
            {
                returnStr = Extensions.getDataTypeCSWithoutNullable(expression.expData);
            }

            return returnStr;
        }

        /// <summary>
        /// Returns the column's cross-reference type name, or null when the field does not resolve
        /// to a column.
        /// </summary>
        public String getDataTypeXref(
           InMemoryDatabase db,
           InMemoryQuery query)
        {
            InMemoryColumnBase c = getColumn(db, query);

            if (c != null)
                return c.getXRefType();

            return null;
        }




        /// <summary>
        /// Maps expData to the .NET type name of the result column. SUM over byte, short or int
        /// reports Int64, dates report DateTime even though they are accumulated as double, and
        /// types not listed fall back to System.Double.
        /// </summary>
        public String getDatatypeOutput()
        {
            String returnStr = "System.Double";
            switch (expData)
            {

                case ExpData.BYTE_ARRAY:
                    returnStr = "System.Byte[]";
                    break;
                case ExpData.BOOLEAN:
                case ExpData.BOOLEAN_NULL:
                    returnStr = "System.Boolean";
                    break;
                case ExpData.BYTE:
                case ExpData.BYTE_NULL:
                    if (agg == AggOp.SUM)
                        returnStr = "System.Int64";
                    else
                        returnStr = "System.Byte";
                    break;
                case ExpData.SHORT:
                case ExpData.SHORT_NULL:
                    if (agg == AggOp.SUM)
                        returnStr = "System.Int64";
                    else
                        returnStr = "System.Int16";
                    break;
                case ExpData.INT:
                case ExpData.INT_NULL:
                    if (agg == AggOp.SUM)
                        returnStr = "System.Int64";
                    else
                        returnStr = "System.Int32";
                    break;
                case ExpData.LONG:
                case ExpData.LONG_NULL:
                    returnStr = "System.Int64";
                    break;
                case ExpData.DECIMAL:
                case ExpData.DECIMAL_NULL:
                    returnStr = "System.Decimal";
                    break;
                case ExpData.GUID:
                case ExpData.GUID_NULL:
                    returnStr = "System.Guid";
                    break;
                case ExpData.SINGLE:
                case ExpData.SINGLE_NULL:
                    returnStr = "System.Single";
                    break;
                case ExpData.DOUBLE:
                case ExpData.DOUBLE_NULL:
                    returnStr = "System.Double";
                    break;
                case ExpData.STRING:
                    returnStr = "System.String";
                    break;
                case ExpData.DATE:
                case ExpData.DATE_NULL:
                    returnStr = "System.DateTime";
                    break;
                case ExpData.VECTOR_FLOAT:
                    returnStr = "System.Float[]";
                    break;
                case ExpData.NULL:
                    returnStr = "System.Int32";
                    break;

                default:
                    break;
            }

            return returnStr;
        }

        /// <summary>
        /// Literal used to initialise an accumulator. Container accumulators start as null, a
        /// simple string as -1, BOOLEAN as false, and everything else as 0.
        /// </summary>
        public String getDatatypeInitalValue()
        {
            String returnStr = "0";

            if (isSimpleDistinct())
                returnStr = "null";
            else if (isComplexDistinct())
                returnStr = "null";
            else if (isListDistinct())
                returnStr = "null";
            else if ((isSimpleStatsList()) || (isComplexStatsList()))
                returnStr = "null";
            else if (isDBField())
                returnStr = "0";
            else if (Extensions.IsNumeric(expData) == false)
            {
                switch (expData)
                {
                    case ExpData.BYTE_ARRAY:
                        returnStr = "null";
                        break;
                    case ExpData.BOOLEAN:
                        returnStr = "false";
                        break;
                    case ExpData.STRING:
                        if (isSimpleString())
                            returnStr = "-1";
                        else
                            returnStr = "null";
                        break;
                    case ExpData.DATE:
                        returnStr = "0";
                        break;
                    default:
                        break;
                }
            }

            return returnStr;
        }

        /// <summary>
        /// Emits the declaration of this column's accumulator array t_total&lt;kk&gt;, shaped by
        /// grouping algorithm: two levels for non-aggregate queries, one for SINGLE_ROW, two for
        /// ARRAY and three otherwise. arrayLoopCode receives the per-bucket allocation for the
        /// caller to place in a loop over vv. A simple distinct also records its value count in
        /// aggFields.cd_sizes.
        /// </summary>
        public String constructInitalizerCodeFragment(
           InMemoryDatabase db,
           InMemoryQuery query,
           AggFields aggFields,
           int kk,
           out String arrayLoopCode)
        {

            String returnStr = "";
            arrayLoopCode = "";

            if (isConstant == true)
                return "";

            String datatypeAgg = getDatatypeAgg(db, query);
            String initalValue = getDatatypeInitalValue();

            if (query.isAggregative() == false)
            {
                returnStr += datatypeAgg + "[][] t_total" + kk.ToString() +
                    " = new " + datatypeAgg+"[no2DArrayBuckets][];";
            }
            else if (aggFields.groupAlg == GroupAlg.SINGLE_ROW)
            {
                returnStr = returnStr + " " +
                   datatypeAgg + " [] t_total" + kk.ToString() + " = new ";

                // C# puts the first dimension before any jagged brackets, so an array element type
                // moves its [] to the end. For example, "int[]" under SINGLE_ROW gives "int[] []
                // t_total2 = new int[ buckets][]; " rather than "new int[][buckets]".
                if (datatypeAgg.EndsWith("[]"))
                {
                    returnStr = returnStr + datatypeAgg.Substring(0, datatypeAgg.Length - 2)
                       + "[ buckets][]; ";
                }
                else
                    returnStr = returnStr + datatypeAgg + "[ buckets];";
            }
            else if (aggFields.groupAlg == GroupAlg.ARRAY)
            {
                returnStr = returnStr + " " +
                   datatypeAgg + " [][] t_total" + kk.ToString() + " = new ";

                if (datatypeAgg.EndsWith("[]"))
                {
                    returnStr = returnStr + datatypeAgg.Substring(0, datatypeAgg.Length - 2)
                       + "[buckets][][]; ";
                }
                else
                    returnStr = returnStr + datatypeAgg + "[buckets][];";

                // For a simple distinct under ARRAY, only bucket 0 gets a real array and every
                // other bucket aliases it. All threads then write one shared set of bitmaps, which
                // is why getCodeFragmentCountDistinct_PH uses Interlocked and indexes
                // t_total<kk>[0].
                if (isSimpleDistinct())
                    arrayLoopCode += "if (vv==0) {";

                arrayLoopCode += " t_total" + kk.ToString() + "[vv] = new ";
                if (datatypeAgg.EndsWith("[]"))
                {
                    arrayLoopCode += datatypeAgg.Substring(0, datatypeAgg.Length - 2)
                       + "[ arraySizeToAllocate ][]; ";
                }
                else
                    arrayLoopCode += datatypeAgg + "[ arraySizeToAllocate ];";

                if (isSimpleDistinct())
                {
                    arrayLoopCode += "} else {";
                    arrayLoopCode += " t_total" + kk.ToString() + "[vv] = t_total" + kk.ToString() + "[0];";
                    arrayLoopCode += "}";
                    // The companion array t_totalb<kk> holds the raw-value lists that precede each
                    // bitmap, allocated per bucket with the getDatatypeAgg2 type.
                    String datatypeAgg2 = getDatatypeAgg2(db, query);
                    returnStr += datatypeAgg2 + "[][] t_totalb" + kk.ToString() + " = new ";
                    returnStr += datatypeAgg2 + "[buckets][];";
                    arrayLoopCode += " t_totalb" + kk.ToString() + "[vv] = new ";
                    arrayLoopCode += datatypeAgg2 + "[arraySizeToAllocate];";
                }
            }
            else
            {
                returnStr += datatypeAgg + "[][][] t_total" + kk.ToString() + " = new ";
                if (datatypeAgg.EndsWith("[]"))
                {
                    returnStr = returnStr + datatypeAgg.Substring(0, datatypeAgg.Length - 2)
                       + "[buckets][][][]; ";
                }
                else
                    returnStr = returnStr + datatypeAgg + "[buckets][][];";

                arrayLoopCode += " t_total" + kk.ToString() + "[vv] = new ";
                if (datatypeAgg.EndsWith("[]"))
                {
                    arrayLoopCode = arrayLoopCode +
                        datatypeAgg.Substring(0, datatypeAgg.Length - 2)
                       + "[" + get2DAllocationSize(aggFields) + "][][]; ";
                }
                else
                    arrayLoopCode = arrayLoopCode + datatypeAgg + "[" + get2DAllocationSize(aggFields) + "][];";

                if (isSimpleDistinct())
                {
                    String datatypeAgg2 = getDatatypeAgg2(db, query);
                    returnStr += datatypeAgg2 + "[][][] t_totalb" + kk.ToString() + " = new ";
                    returnStr += datatypeAgg2 + "[buckets][][];";
                    arrayLoopCode += " t_totalb" + kk.ToString() + "[vv] = new ";
                    arrayLoopCode += datatypeAgg2 + "[" + get2DAllocationSize(aggFields) + "][];";
                }
            }


            if ((query.isAggregative() == true) && (isSimpleDistinct()))
            {
                // The slot index is the list length before the Add below, so each simple distinct
                // column gets the next slot. For example, the first column reads cd_sizes[0], and
                // with 1000 values cd_size is 1+(1000>>5)=32 words, or 1024 bits, enough to hold
                // bit 1000.
                returnStr = returnStr + "int cd_size" + kk.ToString() +
                   "= 1+(cd_sizes[" + aggFields.cd_sizes.Count.ToString() +
                   "]>>5);";
                returnStr = returnStr + "int cd_values" + kk.ToString() +
                   "= cd_sizes[ " + aggFields.cd_sizes.Count.ToString() + "];";
                aggFields.cd_sizes.Add(getCountDistinctValueCount(db, query));
            }

            return returnStr;
        }

        /// <summary>
        /// Always returns the name of the generated variable no2DArrayGroupedBuckets. aggFields is
        /// not read.
        /// </summary>
        public String get2DAllocationSize(
            AggFields aggFields)
        {
            return "no2DArrayGroupedBuckets";
        }

        /// <summary>
        /// Emits per-thread locals named stemName&lt;kk&gt; that point into
        /// t_total&lt;kk&gt;[indexVar], or that are set to null when assignNull is true. With
        /// assignOnly the type is omitted, so the line becomes a plain assignment to an existing
        /// local. For example, stem v, kk 1, ARRAY, double and index i give "double  []
        /// v1=t_total1[i];". NONE and SINGLE_ROW ignore assignNull.
        /// </summary>
        public String constructParallelSetup(
          InMemoryDatabase db,
          InMemoryQuery query,
          AggFields aggFields,
          int kk,
          String stemName,
          String indexVar,
          bool isReductionStep,
          bool assignOnly,
          bool assignNull)
        {

            if (isConstant == true)
                return "";

            String returnStr = "", datatypeAgg;

            String t2;

            if (assignOnly)
            {
                datatypeAgg = "";
                t2 = " ";
            }
            else
            {
                datatypeAgg = getDatatypeAgg(db, query);
                t2 = " [] ";
            }

            if (query.isAggregative() == false)
            {
                returnStr = returnStr + datatypeAgg + " " + t2 +
                   stemName + kk.ToString() + "=" + (assignNull ? "null;" : "t_total" + kk.ToString() + "[" + indexVar + "];");
            }
            else if (aggFields.groupAlg == GroupAlg.NONE || aggFields.groupAlg == GroupAlg.SINGLE_ROW)
            {
                returnStr = returnStr + datatypeAgg + " " +
                    stemName + kk.ToString() +
                    "=t_total" + kk.ToString() + "[" + indexVar + "];";

            }
            else if (aggFields.groupAlg == GroupAlg.ARRAY)
            {
                returnStr = returnStr + datatypeAgg + " " + t2 +
                   stemName +kk.ToString() + "=" +
                   (assignNull?"null;":"t_total" + kk.ToString() + "[" + indexVar + "];");

                // The scratch variables and SpinWait needed by the compare-and-swap loop in
                // getCodeFragmentCountDistinct_PH are declared only where rows are processed. They
                // are left out in the reduction step and in assign-only setups.
                if ((isSimpleDistinct()) &&
                   (isReductionStep == false) &&
                   (assignOnly == false))
                {
                    returnStr = returnStr + "int cd_value" + kk.ToString() + "=0;";
                    returnStr = returnStr + "int cd_calc" + kk.ToString() + "=0;";
                    returnStr = returnStr + "int [] cd_temp" + kk.ToString() + "=null;";
                    returnStr = returnStr + "SpinWait spin" + kk.ToString() + "= new SpinWait();";
                }

                if (isSimpleDistinct())
                {
                    String datatypeAgg2 = getDatatypeAgg2(db, query);
                    returnStr = returnStr + ((assignOnly == true) ? " " : " " + datatypeAgg2 + " [] ") +
                       stemName + "b" + kk.ToString() + "=" +
                       (assignNull ? "null;" : "t_totalb" + kk.ToString() + "[" + indexVar + "];");
                }
                 
            }
            else
            {
                returnStr = returnStr + " " + datatypeAgg + ((assignOnly == true) ? " " : " [][] ") +
                   stemName + kk.ToString() + "=" +
                   (assignNull ? "null;" : "t_total" + kk.ToString() + "[" + indexVar + "];");

                if (isSimpleDistinct())
                {
                    String datatypeAgg2 = getDatatypeAgg2(db, query);
                    returnStr = returnStr + ((assignOnly == true) ? " " : " " + datatypeAgg2 + " [][] ") +
               stemName + "b" + kk.ToString() + "=" +
               (assignNull ? "null;" : "t_totalb" + kk.ToString() + "[" + indexVar + "];");
                }
            }

            // Declares the temporaries used by the complex count-distinct and stats-list
            // fragments. cdc<kk> is declared only for string or nullable argument types, the same
            // cases in which getCodeFragmentComplexCountDistinct uses it.
            if ((isReductionStep == false) && (isComplexDistinct()))
            {
                if (expression.expData == ExpData.STRING)
                {
                    returnStr = returnStr + "string cdc" + kk.ToString() + "=null;";
                }

                if (Extensions.isNullableType(expression.expData))
                {
                    returnStr = returnStr + Extensions.getDataTypeCS(expression.expData) +
                        " cdc" + kk.ToString() + "=null;";
                }
            }

            if ((isReductionStep == false) && (isComplexStatsList()))
            {
                returnStr = returnStr + Extensions.getDataTypeCS(expression.expData) +
                    " csl" + kk.ToString() + ";";
            }

           // companion cs to ConstructInitializerCodeFragment
            return returnStr;
        }

        /// <summary>
        /// Emits code that writes the per-thread locals back into t_total&lt;kk&gt;[indexVar]. This
        /// happens for a single grouping field in an aggregate query, and for HASH grouping, which
        /// also writes back the overflow list of a simple distinct.
        /// </summary>
        public String constructParallelFinish(
           InMemoryQuery query,
           AggFields aggFields,
           int kk,
           String stemName,
           String indexVar)
        {

            String returnStr = "";

            if (isConstant == true)
                return "";

            if ((aggFields.groupFieldCountL == 1) && (query.isAggregative()))
                returnStr = returnStr + "t_total" + kk.ToString() + "[" + indexVar + "] = " + stemName + kk.ToString() + ";";

            if (aggFields.groupAlg == GroupAlg.HASH)
            {
                returnStr = returnStr + "t_total" + kk.ToString() + "[" + indexVar + "] = "
                   + stemName + kk.ToString() + ";";

                if (isSimpleDistinct())
                {
                    returnStr = returnStr + "t_totalb" + kk.ToString() + "[" + indexVar + "] = "
                       + stemName + "b" + kk.ToString() + ";";
                }
            }

            return returnStr;
        }

        /// <summary>
        /// Forwards to the expression. A column without an expression reports an empty result and
        /// empty debug text.
        /// </summary>
        public String compileSubqueries(
          InMemoryDatabase db, 
          InMemoryQuery query,out String debugText,
          CancellationToken token)
        {

            debugText = "";

            if (expression != null)
                return expression.compileSubqueries(db, query, out debugText, token);

            return "";
        }


        public bool containsNoCacheQuery()
        {
            if (expression != null)
                return expression.containsNoCacheQuery();

            return false;
        }

        public void substituteWithTables(
            InMemoryProgramContext context)
        {
            if (expression != null)
                expression.substituteWithTables(context);
        }

        public void substituteViews(
            Dictionary<String, StoredView> views)
        {
            if (expression != null)
                expression.substituteViews(views);
        }

        public void compileInSubQueries(
           InMemoryDatabase db,
           InSubqueryCodeGenerator inSubqueryCodeGenerator)
        {
            if (expression != null)
                expression.compileInSubQueries(db, inSubqueryCodeGenerator);
        }

        /// <summary>
        /// Reports success when there is no expression. Otherwise it returns the expression's
        /// result and error message.
        /// </summary>
        public bool populateNullAlias(InMemoryDatabase db, InMemoryQuery q,
           out String error
           )
        {
            error = "";
            if (expression != null)
            {
                if (expression.populateNullAlias(db, q, out error) == false)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// True only for an unaggregated field reference without a window, which is narrower than
        /// isDBField.
        /// </summary>
        public bool isDBFieldNonAgg()
        {
            if (((expression.getExpOp() == ExpOp.DBFIELD) &&
               (agg == AggOp.NONE) && (overClause == null)))
                return true;

            return false;
        }

        /// <summary>
        /// This and the following predicates through isLastPriceColumnWithZeroes all require a SUM
        /// column. They differ only in which expression test is applied.
        /// </summary>
        public bool isBalanceColumn()
        {
            if ((agg == AggOp.SUM) &&
                (expression.isBalanceExpression()))
                return true;

            return false;
        }

        public bool isSimpleConstant()
        {
            if ((agg == AggOp.NONE) &&
                (expression.isSimpleConstant()))
                return true;

            return false;

        }

        public bool isBalanceWithZeroesColumn()
        {
            if ((agg == AggOp.SUM) &&
                (expression.isBalanceWithZeroesExpression()))
                return true;

            return false;
        }

        public bool isOpenBalColumn()
        {
            if ((agg == AggOp.SUM) &&
                (expression.isOpenBalExpression()))
                return true;

            return false;
        }

        public bool isTimeShiftColumn()
        {
            if ((agg == AggOp.SUM) &&
                (expression.isTimeShiftExpression()))
                return true;

            return false;
        }

        public bool isLastChildColumn()
        {
            if ((agg == AggOp.SUM) &&
                (expression.isLastChildExpression()))
                return true;

            return false;
        }

        public bool isLastPriceColumn()
        {
            if ((agg == AggOp.SUM) &&
                (expression.isLastPriceExpression()))
                return true;

            return false;

        }

        public bool isLastPriceColumnWithZeroes()
        {
            if ((agg == AggOp.SUM) &&
                (expression.isLastPriceExpressionWithZeroes()))
                return true;

            return false;

        }

        /// <summary>
        /// Only SUM, MAX, MIN, COUNT, COUNT_DISTINCT and SUM_DISTINCT columns are checked for a
        /// group-by-having expression. Every other operator returns false.
        /// </summary>
        public bool isGroupByHavingColumn()
        {
            if ((agg == AggOp.SUM) ||
                (agg == AggOp.MAX) ||
                (agg == AggOp.MIN) ||
                (agg == AggOp.COUNT_DISTINCT) ||
                (agg == AggOp.COUNT) ||
                (agg == AggOp.SUM_DISTINCT)
                )
            {
                if (expression.isGroupByHavingExp())
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Replaces the expression with the unary minus of a clone of its first operand (getP1),
        /// leaving agg and the over clause unchanged. db is not used.
        /// </summary>
        public void convertToNegOpenBalExpression(InMemoryDatabase db)
        {

            Expression child = Expression.Clone(
               getExpression().getP1());

            Expression newExp = new Expression();
            newExp.setFuncOp_1P(FuncOp_1P.UNARY_MINUS, child);
            expression = newExp;

        }

        /// <summary>
        /// Replaces an aggregate with a constant of its result type, and setSimpleExpression turns
        /// the column into NONE. MIN, MAX and having-style counts become a typed null through a
        /// conversion function. Other counts and SUM become zero, written as 0m for DECIMAL and 0
        /// otherwise. compileExpData runs first so the type is known.
        /// </summary>
        public void convertToNullBalanceExpression(InMemoryDatabase db,
           InMemoryQuery q
           )
        {
            switch (agg)
            {
                case AggOp.MIN:
                case AggOp.MAX:
                    {
                        String err = compileExpData(db, q);
                        ExpData cardDatatype = Extensions.removeNullableType(getExpData());

                        Expression nullExp = new Expression();
                        nullExp.setNull();

                        Expression cardParent = new Expression();
                        cardParent.setFuncOp_1P(Extensions.getConversionFunction(cardDatatype),
                              nullExp);
                        // note: We can never have both a Agg expression and an
                        // over expression in a select column ...
                        // the function compileExpData gets the datatype from
                        // the agg expression datatype ...
                        // which is what we want.  when just
                        // the over expression exists ... we
                        // get means we just want the over expression datatype...
                        setSimpleExpression(cardParent);
                    }
                    break;
                case AggOp.COUNT:
                case AggOp.COUNT_DISTINCT:
                case AggOp.SUM_DISTINCT:
                    if (isGroupByHavingColumn())
                    {
                        String err = compileExpData(db, q);
                        ExpData cardDatatype = Extensions.removeNullableType(expression.expData);

                        Expression nullExp = new Expression();
                        nullExp.setNull();

                        Expression cardParent = new Expression();
                        cardParent.setFuncOp_1P(Extensions.getConversionFunction(cardDatatype),
                              nullExp);
                        // note: We can never have both a Agg expression and an
                        // over expression in a select column ...
                        // the function compileExpData gets the datatype from
                        // the agg expression datatype ...
                        // which is what we want.  when just
                        // the over expression exists ... we
                        // get means we just want the over expression datatype...
                        setSimpleExpression(cardParent);
                    }
                    else
                    {
                        String err = compileExpData(db, q);

                        ExpData cardDatatype = Extensions.removeNullableType(getExpData());
                        Expression cardParent = new Expression();

                        // For example, a COUNT column has result type INT and becomes the integer
                        // constant 0, while a SUM over a decimal column becomes 0m.
                        if (cardDatatype == ExpData.DECIMAL)
                            cardParent.setDecimalConst(0m);
                        else
                            cardParent.setIntConst(0);

                        setSimpleExpression(cardParent);

                    }
                    break;
                case AggOp.SUM:
                    {
                        String err = compileExpData(db, q);
                        ExpData cardDatatype = Extensions.removeNullableType(getExpData());
                        Expression cardParent = new Expression();

                        if (cardDatatype == ExpData.DECIMAL)
                            cardParent.setDecimalConst(0m);
                        else
                            cardParent.setIntConst(0);

                        setSimpleExpression(cardParent);

                    }
                    break;
                case AggOp.NONE:
                    break;
                default:
                    throw new Exception("convertToNullBalanceExpression - Not Implemented");
            }

        }

        public bool containsOver()
        {
            if (overClause != null)
                return true;

            return false;
        }

        public OverClause getOverClause()
        {
            return overClause;
        }


        /// <summary>
        /// MAX of the group-by expression itself has one value per group, so the aggregate is
        /// dropped when the expression text matches groupExp case-insensitively. Windowed columns
        /// are left alone. The cache is reset because the text changes.
        /// </summary>
        public void removeUnnecessaryMax(String groupExp)
        {
            if (getAggOp() == AggOp.MAX)
            {
                if (getOverClause()==null)
                {
                    String tempExpString = expression.ToString();
                    if (String.Compare(groupExp,tempExpString,StringComparison.OrdinalIgnoreCase)==0)
                    {
                        changeAggExpression (AggOp.NONE);
                        cachedExpStringSetup = false;
                    }
                }
            }
        }

        


        /// <summary>
        /// Acts only on NONE columns whose text contains expString, compared case-insensitively,
        /// and leaves the rewrite to the expression.
        /// </summary>
        public void convertToNull(
           InMemoryDatabase db,
           Expression element,
           String expString
           )
        {
            if ((getAggOp() == AggOp.NONE) &&
                  (ExpString().IndexOf(expString, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                expression.convertToNull(db, element, expString);
            }
        }

        /// <summary>
        /// Uses a case-insensitive text search for GROUPING as a quick filter before asking a NONE
        /// expression to simplify.
        /// </summary>
        public void simplifyGroupingFunction(
           InMemoryDatabase db,
           InMemoryQuery q
           )
        {
            if ((getAggOp() == AggOp.NONE) &&
                (ExpString().IndexOf("GROUPING", StringComparison.OrdinalIgnoreCase) >= 0))
            {
                expression.simplifyGroupingFunction(db, q);
            }
        }

        /// <summary>
        /// Substitutes variables in expression, expression2, aggExpression3 and the over clause in
        /// that order. It stops at the first failure, whose message stays in error.
        /// </summary>
        public bool substituteVars(
            InMemoryDatabase db, 
            InMemoryProgramContext context,
            ConcurrentDictionary<String, ImpVar> vars, 
            out String error)
        {
            error = "";

            if (expression != null)
            {
                if (expression.substituteVars(db, context, vars, out error)==false)
                    return false;
            }

            if (expression2 != null)
            {
                if (expression2.substituteVars(db, context, vars, out error) == false)
                    return false;
            }

            if (aggExpression3!=null)
            {
                if (aggExpression3.substituteVars(db, context, vars, out error) == false)
                    return false;

            }

            if (overClause != null)
            {
                if (overClause.substituteVars(db, context, vars, out error) == false)
                    return false;

            }



            return true;
        }



        /// <summary>
        /// Collects what the runtime needs to finish a list-based aggregate: the operator, the
        /// ORDER BY type, GROUP_CONCAT's distinct flag and separator, and the percentile fraction.
        /// The separator is taken only when it is a constant string, and the fraction only when it
        /// is a numeric constant.
        /// </summary>
        public StatsList setupStatsList(
           InMemoryDatabase db,
           InMemoryQuery query,
           int kk)
        {
            StatsList returnSL = new StatsList();

            returnSL.aggop = this.agg;

            if (expression != null)
                returnSL.expDataOrderBy = expression.expData;
            else
                returnSL.expDataOrderBy = getExpData();


            if (agg == AggOp.GROUP_CONCAT)
            {
                returnSL.isDistinct = expression.isDistinct();
            }

            if (expression2 != null)
            {
                if (agg == AggOp.GROUP_CONCAT)
                {
                    if ((expression2.isConstant() == true) &&
                       ((expression2.getExpOp() == ExpOp.STRINGCONST)))
                    {
                        returnSL.separator = expression2.getStringConst();
                    }
                }
                else
                {

                    if (expression2.isConstant() == true)
                    {
                        if (expression2.getExpOp() == ExpOp.INTCONST)
                        {
                            returnSL.percentage = expression2.getIntConst();
                        }
                        else if (expression2.getExpOp() == ExpOp.LONGCONST)
                        {
                            returnSL.percentage = expression2.getLongConst();
                        }
                        else if (expression2.getExpOp() == ExpOp.REALCONST)
                        {
                            returnSL.percentage = expression2.getRealConst();
                        }
                        else if (expression2.getExpOp() == ExpOp.DECIMALCONST)
                        {
                            returnSL.percentage = (double)expression2.getDecimalConst();
                        }

                        // The fraction is clamped to the range 0 to 1. For example, 1.5 becomes 1,
                        // -0.2 becomes 0, and an integer constant 50 also becomes 1.
                        if (returnSL.percentage < 0)
                            returnSL.percentage = 0;

                        if (returnSL.percentage > 1)
                            returnSL.percentage = 1;
                    }

                }
            }

            return returnSL;
        }



        /// <summary>
        /// Builds a one-row column holding this column's constant value, typed from the constant's
        /// kind. Returns null when the column is not a simple constant or the constant kind has no
        /// case. String and vector values mark the row as null when the value is null.
        /// </summary>
        public InMemoryColumnBase constructOneRoWSimpleColumn()
        {


            if (isSimpleConstant())
            {
                switch (expression.getExpOp())
                {
                    case ExpOp.STRINGCONST:
                        {
                            InMemoryColumn<String> tempColumn = new InMemoryColumn<string>();
                            tempColumn.setDataType("System.String");
                            String tempValue = expression.getStringConst();
                            tempColumn.configureConstantColumn(tempValue, (tempValue == null), 1,true);
                            return tempColumn;
                        }
                    case ExpOp.INTCONST:
                        {
                            InMemoryColumn<int> tempColumn = new InMemoryColumn<int>();

                            tempColumn.setDataType("System.Int32");
                            int tempValue = expression.getIntConst();
                            tempColumn.configureConstantColumn(tempValue, false, 1, true);
                            return tempColumn;
                        }
                    case ExpOp.LONGCONST:
                        {
                            InMemoryColumn<long> tempColumn = new InMemoryColumn<long>();

                            long tempValue = expression.getLongConst();

                            tempColumn.setDataType("System.Int64");
                            tempColumn.configureConstantColumn(tempValue, false, 1, true);
                            return tempColumn;
                        }
                    case ExpOp.DECIMALCONST:
                        {
                            InMemoryColumn<decimal> tempColumn = new InMemoryColumn<decimal>();

                            tempColumn.setDataType("System.Decimal");
                            decimal tempValue = expression.getDecimalConst();
                            tempColumn.configureConstantColumn(tempValue, false, 1, true);
                            return tempColumn;
                        }
                    case ExpOp.REALCONST:
                        {
                            InMemoryColumn<double> tempColumn = new InMemoryColumn<double>();

                            double tempValue = expression.getRealConst();

                            tempColumn.setDataType("System.Double");
                            tempColumn.configureConstantColumn(tempValue, false, 1, true);
                            return tempColumn;
                        }
                    case ExpOp.BOOLCONST:
                        {
                            InMemoryColumn<bool> tempColumn = new InMemoryColumn<bool>();

                            bool tempValue = expression.getBoolConst();

                            tempColumn.setDataType("System.Boolean");
                            tempColumn.configureConstantColumn(tempValue, false, 1, true);
                            return tempColumn;
                        }
                    case ExpOp.GUIDCONST:
                        {
                            InMemoryColumn<Guid> tempColumn = new InMemoryColumn<Guid>();
                            Guid tempValue = expression.getGuidConst();
                            tempColumn.setDataType("System.Guid");
                            tempColumn.configureConstantColumn(tempValue, false, 1, true);
                            return tempColumn;
                        }
                    case ExpOp.DATECONST:
                        {
                            InMemoryColumn<double> tempColumn = new InMemoryColumn<double>();
                            tempColumn.setDataType("System.DateTime");

                            // Dates are stored as their OLE Automation double with the DateTime
                            // type name, matching the double representation used for dates in
                            // getDatatypeAgg.
                            double tempValue = expression.getDateConst().ToOADate();

                            tempColumn.configureConstantColumn(tempValue, false, 1, true);
                            return tempColumn;
                        }

                    case ExpOp.VECTOR_FLOAT_CONST:
                        {
                            InMemoryColumn<VectorFloat> tempColumn = new InMemoryColumn<VectorFloat>();
                            tempColumn.setDataType("System.Float[]");

                            VectorFloat tempValue = expression.getVectorFloatConst();

                            tempColumn.configureConstantColumn(tempValue, (tempValue==null), 1, true);
                            return tempColumn;
                        }
                    default:
                        return null;
                }
            }
            return null;

        }
    }
}
