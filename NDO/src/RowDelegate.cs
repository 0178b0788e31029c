/*
 * Callback taking one object, a caller-supplied object and the target list.
 */
using System.Collections;

namespace NDO
{
	public delegate void RowDelegate(object obj, object parameterObject, IList list);
}
