using System.Collections;
using System.Collections.Generic;


namespace LitJson
{
    /// <summary>
    /// IDictionaryEnumerator compatible enumerator over the key/value pairs
    /// of a Json object. Used to iterate over and get the Keys/Values in the
    /// non-generic version of the IDictionary interface's GetEnumerator method.
    /// </summary>
    internal class OrderedDictionaryEnumerator : IEnumerator, IDictionaryEnumerator {
        
        IEnumerator<KeyValuePair<string, JsonData>> list_enumerator;
        
        public object Current {
            get { return Entry; }
        }
        
        public System.Collections.DictionaryEntry Entry {
            get {
                KeyValuePair<string, JsonData> curr = list_enumerator.Current;
                // A new DictionaryEntry is built on every access, from the wrapped enumerator's
                // current pair.
                return new System.Collections.DictionaryEntry (curr.Key, curr.Value);
            }
        }
        
        public object Key {
            // Key and Value read the current pair directly, so they are valid only after MoveNext
            // returns true.
            get { return list_enumerator.Current.Key; }
        }
        
        public object Value {
            get { return list_enumerator.Current.Value; }
        }
        
        public OrderedDictionaryEnumerator(
            IEnumerator<KeyValuePair<string, JsonData>> enumerator) {
            
            list_enumerator = enumerator;
        }
        
        /// <summary>
        /// Advances the enumerator to the next element of the enumerator.
        /// </summary>
        /// <returns>True if the enumerator was successfully advanced to the next element, false if the enumerator has passed the end of the collection.</returns>
        public bool MoveNext () {
            return list_enumerator.MoveNext();
        }
        
        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        public void Reset () {
            // Whether Reset works depends entirely on the wrapped enumerator.
            list_enumerator.Reset();
        }    
    }
}
