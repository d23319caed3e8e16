/*
 * Callback contract handed a ParallelOptions instance to change or inspect before use.
 */
using System.Threading.Tasks;

namespace irdb;

public interface PermuteParallelOptions
{
	void permuteParallelOptions(ParallelOptions options);
}
