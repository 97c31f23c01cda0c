/*
 * Holds two public strings, both set as given by the only constructor.
 */
namespace UpdateDBClientManager
{
  public class myElem
  {
        public string pathid = null;
        public string variante = null;
        public myElem(string _id, string _desc)
        {
            // Arguments are stored unchecked, so a null argument leaves its field null.
            pathid = _id;
            variante = _desc;
        }
    }
}
