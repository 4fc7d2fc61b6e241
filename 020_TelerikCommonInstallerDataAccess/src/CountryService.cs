/*
 * Maps numeric country ids to English country names and answers two questions about a country
 * given by name: what its id is, and whether that id is in a fixed list of EU member ids. Both
 * lookups scan the dictionary entry by entry and compare the stored name with the argument,
 * ignoring case under the invariant culture. When no name matches, the lookups fall back to the
 * default key 0, which is neither a country id nor an EU id. All data is static and built once
 * when the type is first used, so calls may come in any order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telerik.CommonInstaller.DataAccess
{
    /// <summary>
    /// Holds only static members, so every caller shares the single dictionary and EU list defined
    /// here.
    /// </summary>
    public static class CountryService
    {
        /// <summary>
        /// Country id to display name. Ids are not contiguous, with gaps inside the low range and
        /// separate blocks starting at 28410 and 76945, so code must not treat them as indexes or
        /// ranges. A repeated key in this initializer would throw while the type initializes, which
        /// makes the whole class unusable. Names must also stay unique ignoring case, because
        /// GetCountryId throws when more than one entry matches a name.
        /// </summary>
        private static readonly Dictionary<int, string> CountriesRepository =
            new Dictionary<int, string>
                {
                    {11, "United States"},
                    {12, "Canada"},
                    {13, "Bulgaria"},
                    {14, "Germany"},
                    {15, "Taiwan"},

                    {82, "Afghanistan"},
                    {83, "Albania"},
                    {84, "Algeria"},
                    {85, "American Samoa"},
                    {86, "Andorra"},
                    {87, "Angola"},
                    {88, "Anguilla"},
                    {89, "Antigua and Barbuda"},
                    {90, "Argentina"},
                    {91, "Armenia"},
                    {92, "Aruba"},
                    {93, "Australia"},
                    {94, "Austria"},
                    {95, "Azerbaijan"},
                    {96, "Bahamas"},
                    {97, "Bahrain"},
                    {98, "Bangladesh"},
                    {99, "Barbados"},
                    {101, "Belgium"},
                    {102, "Belize"},
                    {103, "Benin"},
                    {104, "Bermuda"},
                    {105, "Bhutan"},
                    {106, "Bolivia"},
                    {107, "Bosnia"},
                    {108, "Botswana"},
                    {109, "Brazil"},
                    {110, "Brunei Darussalam"},
                    {112, "Burkina Faso"},
                    {114, "Burundi"},
                    {115, "Cambodia"},
                    {116, "Cameroon"},
                    {118, "Cape Verde"},
                    {119, "Cayman Islands"},
                    {120, "Central African Republic"},
                    {121, "Chad"},
                    {122, "Chile"},
                    {123, "China"},
                    {124, "Colombia"},
                    {125, "Comoros"},
                    {126, "Congo (Brazzaville)"},
                    {128, "Cook Islands"},
                    {129, "Costa Rica"},
                    {130, "Cote d'Ivoire"},
                    {131, "Croatia (Hrvatska)"},
                    {133, "Cyprus"},
                    {134, "Czech Republic"},
                    {135, "Denmark"},
                    {136, "Djibouti"},
                    {137, "Dominica"},
                    {138, "Dominican Republic"},
                    {140, "Ecuador"},
                    {141, "Egypt"},
                    {142, "El Salvador"},
                    {143, "Equatorial Guinea"},
                    {144, "Eritrea"},
                    {145, "Estonia"},
                    {146, "Ethiopia"},
                    {147, "Faroe Islands"},
                    {148, "Fiji"},
                    {149, "Finland"},
                    {150, "France"},
                    {151, "French Guiana"},
                    {152, "French Polynesia"},
                    {153, "Gabon"},
                    {154, "Gambia"},
                    {156, "Georgia"},
                    {158, "Ghana"},
                    {159, "Gibraltar"},
                    {160, "Greece"},
                    {161, "Greenland"},
                    {162, "Grenada"},
                    {163, "Guadeloupe"},
                    {164, "Guam"},
                    {165, "Guatemala"},
                    {166, "Guernsey"},
                    {167, "Guinea"},
                    {168, "Guinea-Bissau"},
                    {169, "Guyana"},
                    {170, "Haiti"},
                    {171, "Honduras"},
                    {172, "Hong Kong"},
                    {173, "Hungary"},
                    {174, "Iceland"},
                    {175, "India"},
                    {176, "Indonesia"},
                    {178, "Iraq"},
                    {179, "Ireland"},
                    {180, "Israel"},
                    {181, "Italy"},
                    {182, "Jamaica"},
                    {183, "Japan"},
                    {184, "Jersey"},
                    {185, "Jordan"},
                    {186, "Kazakhstan"},
                    {187, "Kenya"},
                    {188, "Kiribati"},
                    {190, "Korea South"},
                    {191, "Kuwait"},
                    {192, "Kyrgyzstan"},
                    {194, "Latvia"},
                    {195, "Lebanon"},
                    {196, "Lesotho"},
                    {197, "Liberia"},
                    {198, "Libya"},
                    {199, "Liechtenstein"},
                    {200, "Lithuania"},
                    {201, "Luxembourg"},
                    {202, "Macau"},
                    {203, "Macedonia"},
                    {204, "Madagascar"},
                    {205, "Malawi"},
                    {206, "Malaysia"},
                    {207, "Maldives"},
                    {208, "Mali"},
                    {209, "Malta"},
                    {210, "Man, Isle of"},
                    {211, "Marshall Islands"},
                    {212, "Martinique"},
                    {213, "Mauritania"},
                    {214, "Mauritius"},
                    {215, "Mayotte"},
                    {216, "Mexico"},
                    {217, "Micronesia"},
                    {218, "Moldova"},
                    {219, "Monaco"},
                    {220, "Mongolia"},
                    {221, "Montserrat"},
                    {222, "Morocco"},
                    {223, "Mozambique"},
                    {224, "Namibia"},
                    {225, "Nauru"},
                    {226, "Nepal"},
                    {227, "Netherlands"},
                    {229, "New Caledonia"},
                    {230, "New Zealand"},
                    {231, "Nicaragua"},
                    {232, "Niger"},
                    {233, "Nigeria"},
                    {234, "Northern Mariana Is."},
                    {235, "Norway"},
                    {236, "Oman"},
                    {237, "Pakistan"},
                    {238, "Palau"},
                    {239, "Panama"},
                    {240, "Papua New Guinea"},
                    {241, "Paraguay"},
                    {242, "Peru"},
                    {243, "Philippines"},
                    {244, "Poland"},
                    {245, "Portugal"},
                    {246, "Puerto Rico"},
                    {247, "Qatar"},
                    {248, "Reunion"},
                    {249, "Romania"},
                    {251, "Rwanda"},
                    {252, "St. Helena"},
                    {253, "Saint Kitts and Nevis"},
                    {254, "Saint Lucia"},
                    {255, "St. Pierre and Miquelon"},
                    {256, "St. Vincent and Grenadines"},
                    {257, "Samoa"},
                    {258, "San Marino"},
                    {259, "Sao Tome and Principe"},
                    {260, "Saudi Arabia"},
                    {261, "Senegal"},
                    {262, "Seychelles"},
                    {263, "Sierra Leone"},
                    {264, "Singapore"},
                    {265, "Slovakia"},
                    {266, "Slovenia"},
                    {267, "Solomon Islands"},
                    {268, "Somalia"},
                    {269, "South Africa"},
                    {270, "Spain"},
                    {271, "Sri Lanka"},
                    {273, "Suriname"},
                    {274, "Swaziland"},
                    {275, "Sweden"},
                    {276, "Switzerland"},
                    {279, "Tajikistan"},
                    {280, "Tanzania"},
                    {281, "Thailand"},
                    {282, "Togo"},
                    {283, "Tonga"},
                    {284, "Trinidad and Tobago"},
                    {285, "Tunisia"},
                    {286, "Turkey"},
                    {287, "Turkmenistan"},
                    {288, "Turks and Caicos Islands"},
                    {289, "Tuvalu"},
                    {290, "Uganda"},
                    {291, "Ukraine"},
                    {292, "United Arab Emirates"},
                    {293, "United Kingdom"},
                    {295, "Uruguay"},
                    {296, "Uzbekistan"},
                    {297, "Vanuatu"},
                    {298, "Venezuela"},
                    {299, "Viet Nam"},
                    {300, "Virgin Islands (U.S.)"},
                    {301, "Virgin Islands (British)"},
                    {302, "Wallis and Futuna Is."},
                    {304, "Western Sahara"},
                    {305, "Yemen"},
                    {307, "Zambia"},
                    {308, "Zimbabwe"},
                    {28410, "Antarctica"},
                    {28411, "Bouvet Island"},
                    {28412, "British Indian Ocean Terr."},
                    {28413, "Christmas Island"},
                    {28414, "Cocos (Keeling) Islands"},
                    {28415, "Falkland Islands"},
                    {28417, "French Southern Terr."},
                    {28418, "Heard and McDonald Is."},
                    {28419, "Lao People's Dem. Rep."},
                    {28421, "Myanmar"},
                    {28422, "Niue"},
                    {28423, "Norfolk Island"},
                    {28424, "Pitcairn"},
                    {28426, "S.Georgia and S.Sandwich Is."},
                    {28427, "Svalbard and Jan Mayen Is."},
                    {28429, "Tokelau"},
                    {28430, "U.S. Minor Outlying Is."},
                    {28431, "Vatican (Holy See)"},
                    {76945, "Serbia" },
                    { 76946, "Montenegro" },
                    { 76947, "Timor-Leste" },
                    { 76948, "Palestine, State Of" },
                    { 76949, "Congo, the democratic republic of the" },
                    { 76950, "Curacao" },
                    { 76952, "South Sudan" }
                };

        /// <summary>
        /// Ids counted as EU members for CheckIsEUCountry, which holds 28 entries. Each id has to
        /// equal a key in CountriesRepository, since membership is tested by the id found for a
        /// name and never by the name itself. The trailing names only help readers and are not
        /// checked against the dictionary. The value 0 must stay out of this list, or every unknown
        /// name would be reported as an EU country.
        /// </summary>
        private static readonly IList<int> EUCountriesIds = new List<int>
                                                      {
                                                          13, // Bulgaria
                                                          14, // Germany
                                                          94, // Austria
                                                          101, // Belgium
                                                          131, // Croatia
                                                          133, // Cyprus
                                                          134, // Czech Republic
                                                          135, // Denmark
                                                          145, // Estonia
                                                          149, // Finland
                                                          150, // France
                                                          160, // Greece
                                                          173, // Hungary
                                                          179, // Ireland
                                                          181, // Italy
                                                          194, // Latvia
                                                          200, // Lithuania
                                                          201, // Luxembourg
                                                          209, // Malta
                                                          227, // Netherlands
                                                          244, // Poland
                                                          245, // Portugal
                                                          249, // Romania
                                                          265, // Slovakia
                                                          266, // Slovenia
                                                          270, // Spain
                                                          275, // Sweden
                                                          293, // United kingdom
                                                      };
    
        /// <summary>
        /// Returns the same dictionary instance that backs both lookups, not a copy. Any entry a
        /// caller adds, removes or renames through this property changes the results of
        /// GetCountryId and CheckIsEUCountry for the rest of the process.
        /// </summary>
        public static Dictionary<int, string> Countries
        {
            get
            {
                return CountriesRepository;
            }
        }

        /// <summary>
        /// Returns the id whose stored name equals the given name, ignoring case under the
        /// invariant culture. For example, "germany" and "GERMANY" both give 14. An unknown name,
        /// an empty string or null gives 0, because none of them equals any stored name.
        /// </summary>
        public static int GetCountryId(string country)
        {
            // When nothing matches, SingleOrDefault returns the default KeyValuePair, and its Key
            // is 0, so the caller can test for 0 instead of catching an exception. SingleOrDefault
            // throws InvalidOperationException if two entries match, which is why names in the
            // dictionary must stay unique ignoring case.
            var countryId = Countries.SingleOrDefault(c => string.Equals(c.Value, country, System.StringComparison.InvariantCultureIgnoreCase)).Key;
            return countryId;
        }
        
        /// <summary>
        /// Tells whether a country name belongs to an EU member, using the same case-insensitive
        /// name match as GetCountryId. For example, "BULGARIA" resolves to 13, which is in
        /// EUCountriesIds, so the result is true. "Norway" resolves to 235, which is not in the
        /// list, so the result is false. A name missing from the dictionary resolves to 0 and also
        /// gives false.
        /// </summary>
        public static bool CheckIsEUCountry(string country)
        {
            // Unlike GetCountryId, this match uses FirstOrDefault, so duplicate names would not
            // throw here and the first match in enumeration order would be used. Equals is called
            // on the stored name, which is never null in the table. When the argument is null,
            // Equals returns false, and the default entry with key 0 is used.
            var countryId = Countries.Where(c => c.Value.Equals(country, System.StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().Key;

            var result = false;
            // Contains scans the list one item at a time, which is cheap at 28 entries. The result
            // stays false unless the id found for the name appears in the EU list, so the
            // unknown-name id 0 always ends up as false.
            if (EUCountriesIds.Contains(countryId))
            {
                result = true;
            }

            // Returns false for every input except names that match a country whose id is listed
            // in EUCountriesIds.
            return result;
        }
    }
}
