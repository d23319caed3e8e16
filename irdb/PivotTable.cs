/*
 * Holds the parts of a PIVOT clause (source table, aggregate operator, value column, pivot column,
 * listed pivot values and alias) and rewrites it as an ordinary grouped query. toQueryList groups
 * by every source column except the pivot and value columns. It then adds one aggregate per listed
 * value, over a CASE that keeps the value column only where the pivot column equals that value.
 * constructRHS turns each listed value into a constant of the pivot column's type. toQueryTable
 * wraps the clause so it can appear as a table in an outer query, while Clone and ToString copy
 * and print it.
 */
using Parquet;
using System.Text;

namespace irdb
{
    public class PivotTable
    {
        private QueryTable? sourceTable = null;
        /// <summary>
        /// Stays SUM unless setAggOp is called.
        /// </summary>
        private AggOp aggOp = AggOp.SUM;

        /// <summary>
        /// Listed pivot values in order; each becomes one output column named after the value.
        /// </summary>
        private List<String> columns = new List<String>();

        private String? aggTarget = null;
        private String? forTarget = null;
        private String? alias = null;


        public void addColumn ( String columnName )
        {
            columns.Add ( columnName );
        }

        public void setSourceTable ( QueryTable sourceTable )
        {
            this.sourceTable = sourceTable;
        }

        public void setAggOp ( AggOp aggOp )
        {
            this.aggOp = aggOp;
        }

        public void setAggTarget ( String aggTarget  )
        {
            this.aggTarget = aggTarget;
        }

        public void setForTarget ( String  forTarget )
        {
            this.forTarget = forTarget;
        }

        public void setAlias ( String alias )
        {
            this.alias = alias;
        }

        /// <summary>
        /// The returned table carries only the alias and this pivot; the source is reached through
        /// the pivot.
        /// </summary>
        public QueryTable toQueryTable ()
        {
            QueryTable output = new QueryTable ();
            output.setAliasName ( alias );
            output.setPivotTable ( this );
            return output;


        }

        /// <summary>
        /// Copies each field and rebuilds the value list, so adding values to the clone leaves the
        /// source's list unchanged. A null input gives null.
        /// </summary>
        public static PivotTable? Clone ( PivotTable? source )
        {
            if ( source == null )
            {
                return null;
            }

            PivotTable output = new PivotTable();

            output.sourceTable  = source.sourceTable;
            output.aggOp = source.aggOp;
            output.aggTarget = source.aggTarget;
            output.forTarget = source.forTarget;
            output.alias = source.alias;

            foreach ( String columnName in source.columns )
            {
                output.columns.Add ( columnName );
            }

            return output;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder ();

            builder.Append ( sourceTable.ToString () );

            builder.Append(" PIVOT ( " + aggOp.ToString() + " ( " + aggTarget + " ) FOR " + forTarget + " IN (") ;
            int cnt = 0;
            // Each value is bracketed and comma-separated, so values N and S print as [N],[S].
            foreach ( String column in columns )
            {
                if ( cnt > 0 )
                {
                    builder.Append ( "," );
                }

                builder.Append ( "[" );
                builder.Append ( column );
                builder.Append ( "]" );

                cnt++;
            }

            builder.Append ( ") AS [");
            builder.Append ( alias );
            builder.Append ( "]" ); 

            return builder.ToString ();

        }

        /// <summary>
        /// error is empty on success; on any failure it holds a message and null is returned.
        /// sourceTable must be set before this call.
        /// </summary>
        public QueryList? toQueryList ( InMemoryDatabase db, out  String error ) 
        {
            error = "";

            InMemoryQuery query = new InMemoryQuery ();
            query.addTable ( sourceTable );
            String tableAlias = sourceTable.getAliasName ();
           
            QueryTableType type = (QueryTableType) sourceTable.getType ();

            List<String> allDataFields = new List<String>();
            ExpData type1 = ExpData.NULL;
            if ( type == QueryTableType.SUBQUERY )
            {
                QueryList subquery = sourceTable.getQueryList ();
                // Column names are prepared before lookup, and only the first query of the
                // subquery list is examined.
                subquery.prepareColumnNames ();
                InMemoryQuery subq = subquery.getQuery0 ();

              
                SelectColumn? column1 = subq.getColumn ( forTarget );
                if ( column1 == null )
                {
                    error = "Cannot find column " + forTarget + " in PIVOT clause";
                    return null;
                }

                // Compiling the pivot column's expression yields its data type, which decides how
                // the listed values are parsed; a compile message aborts the rewrite.
                error = column1.compileExpData ( db, subq );
                if ( error.Length > 0 )
                {
                    return null;
                }

                type1 = column1.getExpData ();

                SelectColumn? column2 = subq.getColumn ( aggTarget );
                if ( column2 == null )
                {
                    error = "Cannot find column " + aggTarget + " in PIVOT clause";
                    return null;
                }

                foreach ( SelectColumn column in subq.getColumns () ) 
                {
                    allDataFields.Add ( column.getOutputName ());
                }

            } else if ( type == QueryTableType.TABLE )
            {
                // For a stored table, the pivot column's type comes straight from the table's
                // column.
                InMemoryTable table = db.getTable ( sourceTable.getTableName () );
                if ( table == null )
                {
                    error = "Table " + sourceTable.getTableName () + " not found in PIVOT. ";
					return null;
				}
                
                InMemoryColumnBase column1 =  table.getColumn ( forTarget );
                if ( column1 == null )
                {
                    error = "Cannot find column " + forTarget + " in table in PIVOT.";
                    return null;
                }
                type1 = column1.getBaseExpData ();

                InMemoryColumnBase column2 = table.getColumn ( aggTarget );
                if ( column2 == null )
                {
                    error = "Cannot find column " + aggTarget + " in table in PIVOT.";
                    return null;
                }

                foreach ( String name in table.getColumnNames () )
                {
                    allDataFields.Add ( name );
                }

            } else
            {
                error = "That type of inner query is not supported in the PIVOT clause.";
                return null;
            }

            // Add all columns in the inner table / subquery output except for the pivot column and value column as grouping fields in the output

            foreach ( String name in allDataFields )
            {
                // Names match case-insensitively, so a source column SALES is left out of the
                // grouping when the value column is given as sales.
                if ( !String.Equals ( name, forTarget, StringComparison.OrdinalIgnoreCase ) && !String.Equals ( name, aggTarget, StringComparison.OrdinalIgnoreCase) )
                {
                    QueryField field = new QueryField ();
                    field.table_alias = tableAlias;
                    field.field = name;

                    Expression expColumn = new Expression ();
                    expColumn.setDBField ( field );

                    SelectColumn column = new SelectColumn ();
                    column.setSimpleExpression ( expColumn );
                    column.setOutputName ( name );
                    query.addColumn ( column );

                    // The group field gets its own clone of the expression rather than sharing the
                    // select column's object.
                    Expression expGroupColumn = Expression.Clone ( expColumn );

					query.addGroupField ( expGroupColumn );
				}
            }

            // Nullable types are reduced to their base type so the switch in constructRHS can
            // match them.
            type1 = Extensions.removeNullableType ( type1 );

            // Add a SUM(CASE(column = XXX then value else null).  Note that this can actually be a grouped sum so it will produce a correct group total.

            foreach ( String columnName in columns )
            {
				// For values N and S with pivot column region, value column sales and SUM, this
				// builds SUM(CASE WHEN region = 'N' THEN sales ELSE NULL) named N, and the same
				// for S. Rows of other regions give null in that column.
				QueryField forField = new QueryField ();
				forField.table_alias = tableAlias;
				forField.field = forTarget;

				Expression expForField = new Expression ();
				expForField.setDBField ( forField );

				Expression? expRHS = constructRHS ( columnName, type1 );

				if ( expRHS == null )
				{
					error = "Could not parse value " + columnName + " in PIVOT Clause.";
					return null;
				}

                

                Expression expRight = new Expression ();
                Expression expLeft = new Expression ();

                expLeft.setComp ( ExpComp.EQ, expForField, expRHS);

                
                WhereExpression whereLeft = new WhereExpression ();
                whereLeft.setPredicate ( expLeft );

                QueryField valueField = new QueryField ();
				valueField.table_alias = tableAlias;
				valueField.field = aggTarget;

				Expression expValue = new Expression ();
				expValue.setDBField ( valueField );

				Expression expNull = new Expression ();
				expNull.setNull ();

                expRight.setCaseStatement ( whereLeft, expValue, expNull );

                AggExpression expAgg = new AggExpression ();
                expAgg.setAggExpression ( this.aggOp, expRight );

                SelectColumn column = new SelectColumn ();
                column.setAggExpression ( expAgg );
                column.setOutputName ( columnName );
                query.addColumn ( column );
            }

            QueryList output = new QueryList ();
            output.addQuery ( query );

            return output;
        }

        /// <summary>
        /// Returns null when the value does not parse as the type or the type is not handled, which
        /// toQueryList reports as an error. BYTE and SHORT columns compare against an int constant,
        /// and SINGLE against a double. For an INT column, 12 gives an int constant of 12, while
        /// 1.5 gives null. STRING values are used verbatim, and numeric and date parsing follow the
        /// current culture's formats.
        /// </summary>
        public Expression? constructRHS ( String pivotValue, ExpData expData )
        {
            Expression output = new Expression ();

            switch ( expData )
            {
                case ExpData.BYTE:
                case ExpData.SHORT:
                case ExpData.INT:
                    int newInt = 0;
                    if ( ! int.TryParse ( pivotValue, out newInt ) )
                    {
                        return null;
                    }
                    output.setIntConst ( newInt );
                    break;

                case ExpData.LONG:
                    long newLong = 0;
                    if ( !long.TryParse ( pivotValue, out newLong ) )
                    {
                        return null;
                    }

                    output.setLongConst ( newLong );
                    break;

                case ExpData.STRING:
                    output.setStringConst ( pivotValue );
                    break;

                case ExpData.DECIMAL:
                    decimal newDecimal = 0;
                    if ( !decimal.TryParse ( pivotValue, out newDecimal ) )
                    {
                        return null;
                    }
                    output.setDecimalConst ( newDecimal );
                    break;

                case ExpData.SINGLE:
                case ExpData.DOUBLE:
                    double newDouble = 0;
                    if ( !double.TryParse ( pivotValue, out newDouble ) )
                    {
                        return null;
                    }
                    output.setRealConst ( newDouble );
                    break;

                case ExpData.DATE:
                    DateTime newDate;
                    if ( !DateTime.TryParse ( pivotValue, out newDate ) )
                    {
                        return null;
                    }
                    output.setDateConst ( newDate );
                    break;

                default:
                    return null;
                    
            }

            return output;
        }

    }



}
