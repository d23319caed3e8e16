/*
 * Holds a child query field together with its parent query field as one pair.
 */
namespace irdb
{
    public class QFPair {
        public QueryField child;
        public QueryField parent;

        public QFPair(QueryField child, QueryField parent) {
            this.child = child;
            this.parent = parent;
        }
    }
}
