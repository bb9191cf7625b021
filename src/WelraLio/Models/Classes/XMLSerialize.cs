/*
 * Holds a paged table response: its counters as text and each row as a list of cell strings.
 */
using System.Collections.Generic;

namespace WelraLio.Models
{
    public class FindedCard
    {
        public string draw { get; set; }
        public string recordsTotal { get; set; }
        public string recordsFiltered { get; set; }
        public List<List<string>> data { get; set; }
    }
}
