/*
 * Declares two plain data holders: a start and end string pair, and a bundle of a Task, its error
 * text and an InMemoryIndex.
 */
using System.Threading.Tasks;

namespace irdb
{
    public class JoinIterator {
        public string end;
        public string start;
        public JoinIterator() {

        }
    }

    public class IndexTaskCreationResult
    {
        public Task indexTaskCreation;
        public string errorOutput;
        public InMemoryIndex index;
        public IndexTaskCreationResult() { }
    }

}
