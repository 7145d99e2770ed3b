/*
 * Holds one value that can be assigned only once and must be cleared before it is reassigned. Set
 * throws CLHSThrowCommon when a value is already held, and Reset throws when none is held.
 */
namespace TALDELOR
{
    public class CLHSSingleton<T>
    {
        protected T _Value = default(T);
        public CLHSSingleton()
        {
        }

        public T m_Value
        {
            get { return _Value; }
        }

        public void Set(T data)
        {
            if (_Value != null)
            {
                throw new CLHSThrowCommon("Duplicated singleton");
            }
            _Value = data;
        }

        public void Reset()
        {
            if (_Value == null)
            {
                throw new CLHSThrowCommon("Unknown error in singleton");
            }
            _Value = default(T);
        }
    }
}
