/*
 * Wraps the JSON list of country codes under the lowercase key countrycodes.
 */
using System.Collections.Generic;

namespace BralaRa.Model
{
    public class CountryCodeList
    {
      public  List<Countrycode> countrycodes { get; set; }
    }
}
