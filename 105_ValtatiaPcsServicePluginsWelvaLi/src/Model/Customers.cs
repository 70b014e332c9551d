/*
 * Groups a list of Customer objects with an id, a type string and a totalCount. Each value sits in
 * a private field behind a plain get/set property.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.WelvaLix.Model
{
    public class Customers
    {
        private string _id;   
        private string _type;   
        private List<Customer> _list;
        private int _totalCount;
        


        public string id 
	    { 
		    get { return _id;}
            set { _id = value; }
	    }

        public string type 
	    { 
		    get { return _type;}
            set { _type = value; }
	    }

        public List<Customer> list
        {
            get { return _list; }
            set { _list = value; }
        }

        /// <summary>
        /// totalCount is stored on its own and is not updated when list changes, so it can differ
        /// from list.Count.
        /// </summary>
        public int totalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; }
        }


    }

}
