/*
 * Callback taking a key, a value, a caller object and the target dictionary.
 */
using System.Collections;

namespace NDO
{
    public delegate void DictionaryRowDelegate(object key, object value, object parameterObject, IDictionary dictionary);
}
