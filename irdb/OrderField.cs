/*
 * Represents one ORDER BY item: a SelectColumn expression, an optional positional index, a
 * direction and an optional collation. The compile, substitution and reset methods pass the call
 * on to the wrapped column only when one is set, so a null field makes them do nothing and report
 * success or an empty error. ToString renders the item back as SQL text, and Clone and
 * GenerateSimplifiedAgg each return a new instance rather than changing this one.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;


namespace irdb
{
	public class OrderField
	{
		public SelectColumn field;
		/// <summary>
		/// Stays -1 unless the item refers to a select-list position.
		/// </summary>
		public int colPosition = -1;  //supports order by 3
		public OrderDir dir;
		public string collation;
		/// <summary>
		/// Renders the expression, then COLLATE and then DESC. For example, expression a with
		/// collation x, descending, gives "a COLLATE 'x' DESC"; ascending adds nothing. It needs a
		/// non-null field.
		/// </summary>
		public override string ToString()
		{
			string ret=null;
			ret = field.ExpString();
			if (collation != null) {
				ret = ret + " COLLATE '" + collation + "'";
			}
			if (dir == OrderDir.DESC)
			{
				ret+=" DESC";
			}
			return ret;
		}

        /// <summary>
        /// Returns null for a null source; the field is copied through SelectColumn.Clone, and the
        /// other members are assigned as they are.
        /// </summary>
        public static OrderField Clone(OrderField source)
        {
            if (source == null)
            {
                return null;
            }
            return new OrderField
            {
                field = SelectColumn.Clone(source.field),
                colPosition = source.colPosition,
                dir = source.dir,
                collation = source.collation
            };
        }
        public void compileAggExpressions(InMemoryDatabase db, InMemoryQuery q, Dictionary<string, AggExpression> aggExps, out string errors)
        {
            errors = "";
            // When field is set, the call replaces the empty errors value with whatever the column
            // reports.
            if (field != null) field.compileAggExpressions(db, q, aggExps, out errors);
        }

        public void compileExpFields(InMemoryDatabase db, InMemoryQuery q,
			Dictionary<string, QueryField> expfields, out string errors,
			bool validateQF, bool setQueryFieldIndexes)
		{
		    errors = "";
            if (field != null)
            {
                field.compileExpFields(db, q, expfields, out errors, validateQF, setQueryFieldIndexes);
            }
		}

		public void compileCorrelatedExpFields(InMemoryDatabase db, InMemoryQuery q,
			Dictionary<string, QueryField> correlatedExpfields)
		{
			if (field != null)
			{
				field.compileCorrelatedExpFields (db, q, correlatedExpfields);
			}
		}

		 public void resetQFTable(string aliasToReset)
		{
			    if (field != null) field.resetQFTable(aliasToReset);
		}
		
		
		 /// <summary>
		 /// Returns false with the column's error as soon as substitution fails; with no field it
		 /// succeeds.
		 /// </summary>
		 public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context, 
			ConcurrentDictionary<string, ImpVar> vars, out string error)
		{
		    error="";
			    if (field != null)
			    {
				    if (!field.substituteVars(db, context, vars, out error))
				    {
					    return false;
				    }
			    }
		    return true;
		}


        // order by (count(*)+5)

        public bool containsComplexAgg()
        {
                // Is false when no field is set.
                return field != null && field.containsComplexAgg();
        }

        /// <summary>
        /// The new item keeps only the direction; colPosition stays -1 and collation stays null.
        /// The rewrite runs on a clone of the field, so this item's field is not passed to it, and
        /// field must be set.
        /// </summary>
        public OrderField GenerateSimplifiedAgg(Dictionary<string, int> aggExpIndexes, Dictionary<string, Expression> columnExpDict)
        {
            var return_aorder = new OrderField { dir = this.dir };
            SelectColumn sc = SelectColumn.Clone(this.field);
            return_aorder.field = sc.GenerateSimplifiedAgg(aggExpIndexes, columnExpDict); //populate it!
            return return_aorder;
        }
    }
}
