/*
 * Represents one node of an expression tree as a tagged union: the type field says which other
 * fields hold data, and each set method writes its payload fields and the tag together. Constants
 * go to the matching typed field, and table and field names go to stringConst and fieldName. Child
 * nodes go to p1, p2, p3 or pn, with f0 to fn naming the function applied to them. A set method
 * leaves fields it does not name as they were, so readers should go by type alone.
 */
using System;
using System.Collections.Generic;

namespace irdb.import
{
    public partial class ImpExpression
    {
        /// <summary>
        /// Tag that decides how the rest of the node is read; every set method below assigns it.
        /// </summary>
        public ImpExpType type;
        public string stringConst;
        public string fieldName; // could be merged with stringConst, but clarity wins
        public int intconst;
        public long longconst;
        public double realconst;
        public decimal decimalconst;
        public DateTime dateconst;
        /// <summary>
        /// Operand slots whose meaning depends on type: left and right for COMP and arithmetic,
        /// true and false branches for IFF, and an optional row number for DBFIELD.
        /// </summary>
        public ImpExpression p1; 
        public ImpExpression p2;
        public ImpExpression p3;
        public List<ImpExpression> pn; // for variable args

        public ImpFunc_0P f0;
        public ImpFunc_1P f1;
        public ImpFunc_2P f2;
        public ImpFunc_3P f3;
        public ImpFunc_NP fn;

        // used for if-else expressions
        public ImpWhereExpression condition;
        /// <summary>
        /// Read only when type is COMP, together with p1 and p2.
        /// </summary>
        public ExpComp comp;
        public string variableName;

        public void setStringConst(string stringConst)
        {
            this.type = ImpExpType.STRING_CONST;
            this.stringConst = stringConst;
        }
        public void setNull() { this.type = ImpExpType.NULL; }
        public bool isNull() { return this.type == ImpExpType.NULL; }
        /// <summary>
        /// Picks the narrowest integer tag: 42 fits the int range and becomes INT32_CONST, while
        /// 3000000000 exceeds int.MaxValue (2147483647) and becomes INT64_CONST.
        /// </summary>
        public void setIntLongConst(long value)
        {
            if (value >= int.MinValue &&
                value <= int.MaxValue)
                setIntConst((int)value);
            else
                setLongConst(value);
        }
        public void setBoolConst(bool boolconst)
        {
            this.boolconst = boolconst;
            this.type = ImpExpType.BOOL_CONST;
        }
        public void setGenTemp()
        {
            this.type = ImpExpType.GENTEMP;
        }
        public void setCurrentDir()
        {
            this.type = ImpExpType.CURRENTDIR;
        }
        public void setComp(ExpComp expComp, ImpExpression exp1, ImpExpression exp2)
        {
            this.type = ImpExpType.COMP;
            this.comp = expComp;
            this.p1 = exp1;
            this.p2 = exp2;
        }
        public void setSql(string sql)
        {
            this.stringConst = sql;
            this.type = ImpExpType.SQL;
        }
        public void setEOF(string tableName)
        {
            this.stringConst = tableName;
            this.type = ImpExpType.DB_EOF;
        }
        public void setRowCount(string tableName)
        {
            this.stringConst = tableName;
            this.type = ImpExpType.DB_ROWCOUNT;
        }
        public void setDBField(string tableName, string fieldName)
        {
            this.stringConst = tableName;
            this.fieldName = fieldName;
            this.type = ImpExpType.DBFIELD;
        }
        /// <summary>
        /// Like the two-argument form, but also stores a row number expression in p1; the other
        /// overload leaves p1 as it was.
        /// </summary>
        public void setDBField(string tableName, string fieldName, ImpExpression rowNumber)
        {
            this.stringConst = tableName;
            this.fieldName = fieldName;
            this.p1 = rowNumber;
            this.type = ImpExpType.DBFIELD;
        }
        public void setIntConst(int value)
        {
            this.intconst = value;
            this.type = ImpExpType.INT32_CONST;
        }
        public void setLongConst(long value)
        {
            this.longconst = value;
            this.type = ImpExpType.INT64_CONST;
        }
        public void setDecimalConst(decimal value)
        {
            this.decimalconst = value;
            this.type = ImpExpType.DECIMAL_CONST;
        }
        public void setGuidConst(Guid value)
        {
            this.guidconst = value;
            this.type = ImpExpType.GUID_CONST;
        }
        public void setRealConst(double value)
        {
            this.realconst = value;
            this.type = ImpExpType.DOUBLE_CONST;
        }
        public void setVariable(string variableName)
        {
            this.type = ImpExpType.VARIABLE;
            this.variableName = variableName;
        }
        /// <summary>
        /// The date is captured when the setter runs, so the node holds that fixed value rather
        /// than reading the clock at evaluation; the same holds for setNow and setUTCNow.
        /// </summary>
        public void setToday()
        {
            this.dateconst = DateTime.Today;
            this.type = ImpExpType.DATETIME_CONST;
        }
        public void setNow()
        {
            this.dateconst = DateTime.Now;
            this.type = ImpExpType.DATETIME_CONST;
        }
        public void setUTCNow()
        {
            this.dateconst = DateTime.UtcNow;
            this.type = ImpExpType.DATETIME_CONST;
        }
        /// <summary>
        /// operation becomes the tag directly with no check, and p1 and p2 hold its operands.
        /// </summary>
        public void setArithmetic(ImpExpType operation, ImpExpression exp1, ImpExpression exp2)
        {
            this.type = operation;
            this.p1 = exp1;
            this.p2 = exp2;
        }
        public void setFuncOp_0P(ImpFunc_0P fop)
        {
            this.type = ImpExpType.FUNC0P;
            this.f0 = fop;
        }
        public void setFuncOp_1P(ImpFunc_1P fop, ImpExpression exp)
        {
            this.type = ImpExpType.FUNC1P;
            this.f1 = fop;
            this.p1 = exp;
        }
        public void setFuncOp_2P(ImpFunc_2P fop, ImpExpression exp1, ImpExpression exp2)
        {
            this.type = ImpExpType.FUNC2P;
            this.f2 = fop;
            this.p1 = exp1;
            this.p2 = exp2;
        }
        public void setFuncOp_3P(ImpFunc_3P fop, ImpExpression exp1, ImpExpression exp2, ImpExpression exp3)
        {
            this.type = ImpExpType.FUNC3P;
            this.f3 = fop;
            this.p1 = exp1;
            this.p2 = exp2;
            this.p3 = exp3;
        }
        /// <summary>
        /// The list is stored by reference, so later changes to it by the caller show up in this
        /// node.
        /// </summary>
        public void setFuncOp_NP(ImpFunc_NP fop, List<ImpExpression> expressions)
        {
            this.type = ImpExpType.FUNCNP;
            this.fn = fop;
            this.pn = expressions;
        }
        public void setCaseStatement(ImpWhereExpression logicCondition, ImpExpression valueIfTrue, ImpExpression valueIfFalse)
        { // Used for IFF expression
            this.condition = logicCondition;
            this.p1 = valueIfTrue;
            this.p2 = valueIfFalse;
            this.type = ImpExpType.IFF;
        }
        /// <summary>
        /// Replaces only the true branch; condition, type and p2 stay as an earlier call such as
        /// setCaseStatement left them.
        /// </summary>
        public void setCaseStatementAlt1(ImpExpression valueIfTrue)
        { // Used for IFF expression
            this.p1 = valueIfTrue;
        }
        /// <summary>
        /// Replaces only the false branch; condition, type and p1 are untouched.
        /// </summary>
        public void setCaseStatementAlt2(ImpExpression valueIfFalse)
        { // Used for IFF expression
            this.p2 = valueIfFalse;
        }
        /// <summary>
        /// Has an effect only on string constants; every other tag leaves the node unchanged.
        /// </summary>
        public void applyFormatConstHack()
        {
            if (this.type == ImpExpType.STRING_CONST)
            {
                // Order matters: "mm" becomes month "MM" first, then "mn" becomes minute "mm", so
                // "dd/mm/yyyy hh:mn" turns into "dd/MM/yyyy hh:mm"; swapping the two calls would
                // turn the new "mm" into "MM" as well.
                this.stringConst = this.stringConst.Replace("mm", "MM").Replace("mn", "mm");
            }
        }

    }


}
