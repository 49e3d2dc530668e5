/*
 * Typed list of BoundColumn over CollectionBase; the indexer casts each stored item back, and Add
 * and IndexOf pass straight to the inner list.
 */
using System;
using System.Collections;

namespace ReflectionIT.Web.UI.WebControls
{
    public class BoundColumnCollection : CollectionBase
    {
        public BoundColumn this[int nIndex]
		{
            get { return (BoundColumn)List[nIndex]; }
        }
        
        public void Add(BoundColumn boundColumn)
		{
			List.Add(boundColumn);
        }
        
        public int IndexOf(BoundColumn boundColumn)
		{
			return List.IndexOf(boundColumn);
        }
    }
}
