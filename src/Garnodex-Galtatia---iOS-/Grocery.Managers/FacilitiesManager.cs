/*
 * Loads a name-replacement table from StoreFacilities.xml and uses it to swap facility names for
 * their configured replacements. Initialise must run before Mapped, because _facilityMap stays
 * null until it does. If the file cannot be read or parsed, an empty table is used, so every name
 * maps to itself.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Galtatia.Common.Managers
{
	public class FacilitiesManager
	{
		const string kStoreFacilitiesConfigXml = "StoreFacilities.xml";

		public StoreFacilityMap _facilityMap;

		public FacilitiesManager()
		{
		}

		public void Initialise()
		{
			try
			{
				TextReader reader = new StreamReader(kStoreFacilitiesConfigXml);
				XmlSerializer deserializer =new XmlSerializer(typeof(StoreFacilityMap));
				_facilityMap = (StoreFacilityMap) deserializer.Deserialize(reader);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message + e.InnerException);
				_facilityMap = new StoreFacilityMap { Items = new List<StoreFacilityItem>() };
			}
		}


		public string Mapped(string mapped)
		{
			// Matching ignores case: with an entry whose Name is "ATM", the input "atm" returns
			// that entry's ReplacementName, and unmatched input comes back unchanged.
			StoreFacilityItem sfi = _facilityMap.Items.Find(i => i.Name.ToLower().Equals(mapped.ToLower()));

			if (sfi != null)
				return sfi.ReplacementName;

			return mapped;
		}


		public class StoreFacilityMap
		{
			List<StoreFacilityItem> _items;

			public StoreFacilityMap()
			{

			}

			public List<StoreFacilityItem> Items
			{
				get { return _items; }
				set { _items = value; }
			}
		}

		public class StoreFacilityItem
		{
			string _name;
			string _replacementName;

			public StoreFacilityItem()
			{

			}

			public string Name
			{
				get { return _name; }
				set { _name = value; }
			}

			public string ReplacementName
			{
				get { return _replacementName; }
				set { _replacementName = value; }
			}

		}

	}

}
