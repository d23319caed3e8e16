/*
 * Rewrites a WHERE node of the form field = constant OR field = constant ... into an IN test
 * against a temporary one-column table. The constructor checks that every OR branch is an equality
 * with a field on the left and a constant on the right, and that all branches name the same field.
 * It then compiles that field to learn its data type and calls the static builder, which converts
 * each constant to that type and fills the table's column1. The table is registered in the
 * database, queued for dropping with the query, and wrapped in a subquery that replaces the where
 * node's predicate. If any check fails, valid becomes false and the where node keeps its original
 * predicate.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace irdb
{
    /// <summary>
    /// The class is used to simplify Or Lists from the where clause.  I.e,
    /// constant = dbfield or constant2 = dbfield or constant3 = dbfield ...
    /// Can be transformed into
    /// dbfield in (constant, constant2, constant3, ...)
    /// </summary>
    public class OrListSimplifier
    {
        public static int cutoff = 3;

        /// <summary>
        /// Field expression taken from the first OR branch; every later branch must render to the
        /// same text.
        /// </summary>
        private Expression dbfield;
        /// <summary>
        /// Right-hand constants in branch order; duplicates are kept as they appear.
        /// </summary>
        private List<Expression> constantNodes = new List<Expression>();
        /// <summary>
        /// Cleared on every early exit, so it stays true only when the predicate was actually
        /// replaced.
        /// </summary>
        public bool valid = true;
        /// <summary>
        /// Filled only by field compilation or table construction; shape mismatches clear valid but
        /// leave this empty.
        /// </summary>
        public string error = "";

        /// <summary>
        /// Constructor.  Only meant to be used for initial diagnosis.
        /// The WhereExpression predicate is replaced in place when the
        /// OR list can be simplified.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="q"></param>
        /// <param name="where"></param>
        public OrListSimplifier(InMemoryDatabase db, InMemoryQuery q, WhereExpression where)
        {
            // Only an OR_LIST node is a candidate; any other logic leaves the where node
            // untouched.
            if (where.logic != ExpLogic.OR_LIST)
            {
                valid = false;
                return;
            }
            var orList = where.predicates;
            int i = 0;
            // A single branch that is not a plain CONDITION, such as a nested AND or OR, rejects
            // the whole list.
            foreach (var wh in orList)
            {
                if (wh.logic != ExpLogic.CONDITION)
                {
                    valid = false;
                    return;
                }
                Expression exp = wh.predicate;
                // Only equality comparisons qualify; <, >, LIKE and similar comparisons abort.
                if (exp.getExpOp() != ExpOp.COMP || exp.getExpComp() != ExpComp.EQ)
                {
                    valid = false;
                    return;
                }
                Expression exp2 = exp.getP1();
                Expression exp3 = exp.getP2();
                // The field must be P1 and the constant P2; a branch whose operands are the other
                // way round is rejected here.
                if (exp2.getExpOp() != ExpOp.FIELD || !exp3.isConstant())
                {
                    valid = false;
                    return;
                }
                // The first branch fixes the field that the rest are checked against.
                if (i == 0)
                {
                    dbfield = exp2;
                    constantNodes.Add(exp3);
                }
                else
                {
                    // Fields are matched by their text, ignoring case, so "T.Name" and "t.name"
                    // count as the same; any other field aborts.
                    if (string.Compare(dbfield.ToString(), exp2.ToString(), StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        valid = false;
                        return;
                    }
                    constantNodes.Add(exp3);
                }
                i++;
            }
            // Compiling the field sets its expData, which picks the column type of the lookup
            // table; a non-empty message aborts the rewrite.
            error = dbfield.compileExpData(db, q);
            if (error.Length > 0)
            {
                valid = false;
                return;
            }
            // The nullable marker is removed so that a nullable column reaches the same switch
            // case as its base type.
            InMemoryTable dyn_Temptbl = constructInSubQueryTableFromConstants(dbfield.expData.removeNullableType(), constantNodes, db, out error);
            if (dyn_Temptbl == null || error.Length > 0)
            {
                valid = false;
                return;
            }
            // The table must be in the database under its generated name before the subquery that
            // names it is built, and the query drops it when finished.
            string temp = dyn_Temptbl.getTableName();
            db.add(temp, dyn_Temptbl);
            q.addTempTableToDrop(temp);
            // Builds the subquery "select column1 from <temp>", with the temp table name also used
            // as the alias.
            InMemoryQuery subQ = new InMemoryQuery();
            QueryTable qt = new QueryTable();
            qt.setTableName(temp);
            subQ.addTable(qt);
            QueryField subQF = new QueryField();
            subQF.field = "column1";
            subQF.table = temp;  //Table aliases not supported in this release.
            subQF.table_alias = temp;
            
            Expression subExp = new Expression();
            subExp.setDBField(subQF);
            SelectColumn qc = new SelectColumn();
            qc.setSimpleExpression(subExp);
            subQ.addColumn(qc);
            QueryList subQL = new QueryList();
            subQL.addQuery(subQ);
            // The IN expression wraps the original field node and the one-query list; it then
            // becomes the where node's predicate, so the OR list is gone after a successful run.
            Expression inQuery= new Expression();
            inQuery.setInSubquery(dbfield, subQL, false);
            where.resetPredicate(inQuery);
            

        }

        

        /// <summary>
        /// Builds a one-column lookup table whose element type follows columnType, converting each
        /// constant node to it. It returns null and sets error for an unhandled type or for a
        /// string or parameter that will not parse. Some values are dropped without error:
        /// non-whole reals and decimals for integer columns, values out of range for narrower
        /// integer types, and constant kinds a case does not list. Example for an INT column with
        /// 5, "7" and 2.5: the long list becomes [5, 7] because 2.5 is dropped, and the int list is
        /// [5, 7].
        /// </summary>
        public static InMemoryTable constructInSubQueryTableFromConstants(ExpData columnType, List<Expression> constantNodes, InMemoryDatabase db, out string error)
        {
            error = "";
            InMemoryTable Tbl = new InMemoryTable(1);
            string column1 = "column1";
            switch (columnType)
            {
                // Every constant kind is turned into text with ToString, so 42 becomes "42" and
                // true becomes "True". Kinds not listed add nothing.
                case ExpData.STRING:
                    {

                        List<string> strList = new List<string>();
                        foreach (var e in constantNodes)
                        {
                            switch (e.getExpOp())
                            {
                                case ExpOp.QUERY_PARAM_CONST:
                                    strList.Add(e.getQueryParamString());
                                    break;
                                case ExpOp.STRINGCONST:
                                    strList.Add(e.getStringConst());
                                    break;
                                case ExpOp.REALCONST:
                                    strList.Add(e.getRealConst().ToString());
                                    break;
                                case ExpOp.INTCONST:
                                    strList.Add(e.getIntConst().ToString());
                                    break;
                                case ExpOp.LONGCONST:
                                    strList.Add(e.getLongConst().ToString());
                                    break;
                                case ExpOp.DECIMALCONST:
                                    strList.Add(e.getDecimalConst().ToString());
                                    break;
                                case ExpOp.BOOLCONST:
                                    strList.Add(e.getBoolConst().ToString());
                                    break;
                                case ExpOp.GUIDCONST:
                                    strList.Add(e.getGuidConst().ToString());
                                    break;
                                case ExpOp.VECTOR_FLOAT_CONST:
                                    strList.Add(e.getVectorFloatConst().ToString());
                                    break;
                                case ExpOp.DATECONST:
                                    strList.Add(e.getDateConst().ToString());
                                    break;


                            }
                        }
                        // Fills column1 from the list, tagged with the .NET type name that matches
                        // the list's element type.
                        Tbl.processOutputGen<string>(column1, strList, "System.String", 0, true);
                        break;
                    }


                // All integer widths are first gathered as long and then narrowed to the column's
                // width below.
                case ExpData.BYTE:
                case ExpData.SHORT:
                case ExpData.INT:
                case ExpData.LONG:
                    {

                        List<long> int64List = new List<long>();
                        foreach (var e in constantNodes)
                        {
                            switch (e.getExpOp())
                            {
                                case ExpOp.QUERY_PARAM_CONST:
                                case ExpOp.STRINGCONST:
                                    // A string constant and a query parameter are parsed the same
                                    // way; one bad value fails the whole table.
                                    string str = (e.getExpOp() == ExpOp.STRINGCONST) ? e.getStringConst() : e.getQueryParamString();
                                    long val;
                                    if (long.TryParse(str, out val))
                                    {
                                        int64List.Add(val);
                                    }
                                    else
                                    {
                                        error = "Could not convert " + str + " as a long.";
                                        return null;
                                    }
                                    break;

                                case ExpOp.REALCONST:
                                    double realVal = e.getRealConst();
                                    // Only whole values are kept: 3.0 adds 3, while 3.5 is dropped
                                    // because no integer column value can equal it.
                                    if (Math.Truncate(realVal) == realVal)
                                    {
                                        int64List.Add((long)realVal);
                                    }
                                    break;
                                case ExpOp.INTCONST:
                                    int64List.Add(e.getIntConst());
                                    break;
                                case ExpOp.LONGCONST:
                                    int64List.Add(e.getLongConst());
                                    break;
                                case ExpOp.DECIMALCONST:
                                    decimal db2 = e.getDecimalConst();
                                    if (Math.Truncate(db2) == db2)
                                    {
                                        int64List.Add((long)db2);
                                    }
                                    break;
                                case ExpOp.BOOLCONST:
                                    // A bool is stored as 1 or 0.
                                    int64List.Add(e.getBoolConst() ? 1 : 0);
                                    break;
                                // FUNC_NP constants add nothing to the list, and they raise no
                                // error.
                                case ExpOp.FUNC_NP:
                                    break;
                            }
                        }
                        // Narrows the long list to the column's own width so that the lookup
                        // column has the same type as the field.
                        if (columnType == ExpData.LONG)
                        {
                            Tbl.processOutputGen<long>(column1, int64List, "System.Int64", 0, true);
                        }
                        else if (columnType == ExpData.INT)
                        {
                            List<int> int32List = new List<int>();
                          
                            foreach(var val in int64List)
                            {
                                // Values outside the int range are dropped. For example,
                                // 3000000000 is above 2147483647, and no int column value can
                                // equal it.
                                if(val <= Int32.MaxValue && val >= Int32.MinValue)
                                {
                                    int32List.Add((int)val);
                                }   
                            } 
                            Tbl.processOutputGen<int>(column1, int32List, "System.Int32", 0, true);
                        }
                        else if (columnType == ExpData.SHORT)
                        {
                            List<short> int16List = new List<short>();

                            foreach (var val in int64List)
                            {
                                // Only values from -32768 to 32767 are kept, so 40000 is dropped.
                                if (val <= Int16.MaxValue && val >= Int16.MinValue)
                                {
                                    int16List.Add((short)val);
                                }
                            }
                            Tbl.processOutputGen<short>(column1, int16List, "System.Int16", 0, true);
                        }
                        else if (columnType == ExpData.BYTE)
                        {
                            List<byte> byteList = new List<byte>();

                            foreach (var val in int64List)
                            {
                                // Only values from 0 to 255 are kept, so -1 and 256 are dropped.
                                if (val <= Byte.MaxValue && val >= Byte.MinValue)
                                {
                                    byteList.Add((byte)val);
                                }
                            }
                            Tbl.processOutputGen<byte>(column1, byteList, "System.Byte", 0, true);
                        }
                        break;
                    }

                // SINGLE and DOUBLE columns both get a lookup column stored as double.
                case ExpData.SINGLE:
                case ExpData.DOUBLE:
                    
                        List<double> doubleList = new List<double>();
                        foreach (var e in constantNodes)
                        {
                            switch (e.getExpOp())
                            {
                                case ExpOp.QUERY_PARAM_CONST:
                                case ExpOp.STRINGCONST:
                                    string str = (e.getExpOp() == ExpOp.STRINGCONST) ? e.getStringConst() : e.getQueryParamString();
                                    double val;
                                    // A string or parameter that does not parse as a double fails
                                    // the whole table with an error.
                                    if (double.TryParse(str, out val))
                                    {
                                        doubleList.Add(val);
                                    }
                                    else
                                    {
                                        error = "Could not convert " + str + " as a double.";
                                        return null;
                                    }
                                    break;

                                case ExpOp.REALCONST:
                                    double realVal = e.getRealConst();
                                    doubleList.Add(realVal);                                    
                                    break;
                                case ExpOp.INTCONST:
                                    doubleList.Add(e.getIntConst());
                                    break;
                                case ExpOp.LONGCONST:
                                    doubleList.Add(e.getLongConst());
                                    break;
                                case ExpOp.DECIMALCONST:
                                    // Converting from decimal to double can round values that have
                                    // many significant digits.
                                    doubleList.Add((double)e.getDecimalConst());
                                    break;
                                case ExpOp.BOOLCONST:
                                    doubleList.Add(e.getBoolConst() ? 1 : 0);                                    
                                    break;
                                case ExpOp.FUNC_NP:
                                    break;
                                    }
                        }
                    Tbl.processOutputGen<double>(column1, doubleList, "System.Double", 0, true);

                    break;


                case ExpData.DECIMAL:
                    {

                        List<decimal> dList = new List<decimal>();
                        foreach (var e in constantNodes)
                        {
                            switch (e.getExpOp())
                            {
                                case ExpOp.QUERY_PARAM_CONST:
                                case ExpOp.STRINGCONST:
                                    string str = (e.getExpOp() == ExpOp.STRINGCONST) ? e.getStringConst() : e.getQueryParamString();
                                    decimal val;
                                    if (Decimal.TryParse(str, out val))
                                    {
                                        dList.Add(val);
                                    }
                                    else
                                    {
                                        error = "Could not convert " + str + " as a decimal.";
                                        return null;
                                    }
                                    break;

                                case ExpOp.REALCONST:
                                    double realVal = e.getRealConst();
                                    dList.Add((decimal)realVal);
                                    break;
                                case ExpOp.INTCONST:
                                    dList.Add(e.getIntConst());
                                    break;
                                case ExpOp.LONGCONST:
                                    dList.Add((decimal)e.getLongConst());
                                    break;
                                case ExpOp.DECIMALCONST:
                                    dList.Add((decimal)e.getDecimalConst());
                                    break;
                                case ExpOp.BOOLCONST:
                                    dList.Add(e.getBoolConst() ? 1 : 0);
                                    break;
                                case ExpOp.FUNC_NP:
                                    break;
                            }
                        }
                        Tbl.processOutputGen<decimal>(column1, dList, "System.Decimal", 0, true);
                        break;



                    }
                // Only GUID strings, GUID parameters and GUID constants are used; every other
                // constant kind adds nothing.
                case ExpData.GUID:
                    {

                        List<Guid> guidList = new List<Guid>();
                        foreach (var e in constantNodes)
                        {
                            switch (e.getExpOp())
                            {
                                case ExpOp.QUERY_PARAM_CONST:
                                case ExpOp.STRINGCONST:
                                    string str = (e.getExpOp() == ExpOp.STRINGCONST) ? e.getStringConst() : e.getQueryParamString();
                                    Guid val = Guid.Empty;
                                    if (Guid.TryParse(str, out val))
                                    {
                                        guidList.Add(val);
                                    }
                                    else
                                    {
                                        error = "Could not convert " + str + " as a guid.";
                                        return null;
                                    }
                                    break;

                                case ExpOp.GUIDCONST:
                                    var guid = e.getGuidConst();
                                    guidList.Add(guid);
                                    break;
                                    
                            }
                        }
                        Tbl.processOutputGen<Guid>(column1, guidList, "System.Guid", 0, true);
                        break;



                    }
                    // Dates are stored as OLE Automation doubles in a column tagged
                    // "System.DateTime". For example, noon on 1899-12-31 gives 1.5. Unlike the
                    // other cases, an unlisted constant kind is an error here.
                    case ExpData.DATE:
                {
                        List<double> dList = new List<double>();
                        foreach (var e in constantNodes)
                        {
                            switch (e.getExpOp())
                            {
                                case ExpOp.STRINGCONST:
                                    {
                                        string DateString = e.getStringConst();
                                        try
                                        {
                                            // DateTime.Parse throws on text it cannot read; the
                                            // catch turns that into an error message and a null
                                            // table.
                                            DateTime val_036 = DateTime.Parse(DateString);
                                            dList.Add(val_036.ToOADate());
                                        }
                                        catch(Exception)
                                        {
                                            error = "Could not convert "+e.getStringConst()+" to a Date.";
                                            return null;
                                        }
                                    }
                                    break;

                                case ExpOp.DATECONST:
                                    // A date constant is converted to the same double form as
                                    // parsed strings, so the two kinds can be mixed in one list.
                                    dList.Add(e.getDateConst().ToOADate());                                    
                                    break;
                                case ExpOp.QUERY_PARAM_CONST:
                                    {
                                        string DateString = e.getQueryParamString();
                                        try
                                        {
                                            DateTime val_036 = DateTime.Parse(DateString);
                                            dList.Add(val_036.ToOADate());
                                        }
                                        catch (Exception)
                                        {
                                            error = "Could not convert " + e.getStringConst() + " to a Date.";
                                            return null;
                                        }
                                    }
                                    break;
                                default:                                
                                    error = "Could not convert " + e.ToString() + " to a Date.";
                                    return null;
                            }
                        }
                        Tbl.processOutputGen<double>(column1, dList, "System.DateTime", 0, true);
                        break;



                    }

                   
                // Any other column type returns null, and the constructor then marks the rewrite
                // invalid.
                default:
                    error = "Unhandled type, while trying to construct lookup table for in sub clause.";
                    return null;

            }
            // The database's unique id keeps each generated lookup table name distinct from others
            // registered in the same database.
            string tableName= ("_tempx89_orlist_"+db.getUniqueIDTable().ToString());
            Tbl.setTableName(tableName);
            // Builds the column lookup, copies the row count from column 0 and marks the table
            // compiled. This happens before the caller registers the table.
            Tbl.compileColumnLookup();
            Tbl.rowCount = Tbl.getColumn(0).getRowCount();
            Tbl.isCompiled = true;
                    

            return Tbl;
        }


    }
}
