/*
 * One menu entry: its icon, its title and the page to navigate to.
 */
namespace LorlaLia.Common.Models
{
    public class LorlaLiaMenuItem
    {
        public string Icon { get; set; }

        public string Title { get; set; }

        public string PageName { get; set; }
    }
}
