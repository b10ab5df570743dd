/*
 * Name and value pair returned for one named secret lookup.
 */
namespace NorbeNor.Domain.Models
{
    public class SecretResponse
    {
        public string SecretName { get; set; }

        public string SecretValue { get; set; }
    }
}
