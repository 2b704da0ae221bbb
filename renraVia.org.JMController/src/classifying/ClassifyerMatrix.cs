/*
 * Counts how often each classifyer was added and keeps three views of them. The first is a
 * SortedList from classifyer to count, with key equality and order defined by
 * ClassifyerNameSorter. The second is a SortableList of distinct classifyers that is sorted by
 * polarity only when it is enumerated. The third is a list of every occurrence in the order of
 * adding. Add and RemoveClassifyer keep all three in step.
 */
using System;
using System.Collections;
using renraVia.org.JMController.compute;
using System.Text;
using _veltavo.org.util;
using _veltavo.org.collections;

namespace renraVia.org.JMController.classifying
{
	/// <summary>
	/// This class provides a container off <br></br>
    /// =1= classifyers to appearences<br></br>
    /// =2= classifyers to polarity
	/// </summary>
	public class ClassifyerMatrix
	{
        /// <summary>
        /// Holds each added occurrence, duplicates included. For a repeat it stores the instance
        /// already kept as the map key, not the newly passed one.
        /// </summary>
        ArrayList _listOrdered;
        /// <summary>
        ///  TokenName : seen
        /// </summary>
        SortedList  _tokensMap;
        /// <summary>
        /// list of all tokens sorted by polarity
        /// </summary>
        SortableList _polaritySortedTokens;

        public ClassifyerMatrix()
                            
{
            this._listOrdered = new ArrayList();
            this._tokensMap = new SortedList(new ClassifyerNameSorter());
            this._polaritySortedTokens = new SortableList(new PolaritySorter());
            // With KeepSorted off, adds only append; GetEnumerator and
            // GetPolaritySortedClassifyers sort before handing out an enumerator.
            _polaritySortedTokens.KeepSorted = false;
        }

        public int this[classifyer cf]
        {
            get
            {
                return this.getClassifyerCount(cf);
            }
        }
        public classifyer this[int index]
        {
            get
            {
                // The index follows the map's key order (ClassifyerNameSorter), not the order of
                // adding or polarity.
                return (classifyer)this._tokensMap.GetKeyList()[index];
            }
        }
        int getClassifyerCount(classifyer cf)
        {
            // The lookup matches by ClassifyerNameSorter, so a different instance that compares
            // equal finds the stored count.
            object seen = this._tokensMap[cf];
            if (seen == null)
                return 0;
            else 
                return (int)seen;
       }



		
        public int Count
		{
			get
			{
                return this._tokensMap.Count;
			}
		}
		public void AddRange(IList classifyers)
		{
            foreach (classifyer cf in classifyers)
            {
                this.Add(cf);
            }
		}
        public void Add(classifyer cf)
		{
			int one = 1 ;

			// For example, adding A, B, A gives counts {A:2, B:1}, polarity list [A, B] and
			// ordered list [A, B, A], where both A entries are the first A instance.
			object oSeen =  this._tokensMap[cf];
			if (oSeen == null)
			{
                this._tokensMap[cf] = one;
                this._polaritySortedTokens.Add(cf);
                this._listOrdered.Add(cf);
			}
			else
			{
				this._tokensMap[cf] = one + (int)oSeen;

                int index = this._tokensMap.IndexOfKey(cf);
                classifyer storedToken = (classifyer)this._tokensMap.GetKey(index);
                this._listOrdered.Add(storedToken);
			}
		}

        public void RemoveClassifyer(classifyer cf)
        {
            this._tokensMap.Remove(cf);
            this._polaritySortedTokens.Remove(cf);
            // ArrayList.Remove drops only the first matching entry, so further occurrences of cf
            // stay in _listOrdered.
            this._listOrdered.Remove(cf);
        }

        public IEnumerator GetEnumerator()
        {
            // Sorting on every enumeration puts classifyers added since the last sort into
            // polarity order.
            this._polaritySortedTokens.Sort();
            return this._polaritySortedTokens.GetEnumerator();
        }
		public IEnumerator GetPolaritySortedClassifyers()
		{
			this._polaritySortedTokens.Sort();
			return this._polaritySortedTokens.GetEnumerator();
		}

        public IDictionaryEnumerator GetClassifyerCountEnumerator()
        {
            return this._tokensMap.GetEnumerator();
        }


        public IList GetListOrderedClassifyers()
        {
            // Returns the internal list itself, so changes made by the caller change the matrix.
            return this._listOrdered;
        }

		
		public override string ToString()
		{
			StringBuilder sb =new StringBuilder();

            IDictionaryEnumerator iter = this.GetClassifyerCountEnumerator();
            while (iter.MoveNext())
            {
                classifyer token = (classifyer)iter.Key;
                int val = (int)iter.Value;
                sb.Append(@"[");
                sb.Append(val);
                sb.Append(@"]");
                // Each entry is the count in brackets followed by the classifyer's double
                // conversion, with no separator between entries, in name-sorter order.
                sb.Append((double)token);
            }
			return sb.ToString();
		}
	}
}
