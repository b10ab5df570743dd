/*
 * Pairs a template name with a list of integer counts.
 */
namespace NorbeNor.Domain.Models {
    public class NotificationCount {
        public string TemplateName { get; set; }
        public List<int> Counts { get; set; }
    }

}
