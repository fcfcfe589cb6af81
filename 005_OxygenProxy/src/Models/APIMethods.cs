/*
 * Plain settable record of a controller, action, description, method and URL string, with an empty
 * constructor and no logic.
 */
namespace OxygenProxy.Models
{
    public class APIMethods
    {
        public string Controller { get; set; }
        public string Action { get; set; }
        public string Description { get; set; }
        public string Method { get; set; }
        public string Url { get; set; }

        public APIMethods()
        {

        }
    }
}
