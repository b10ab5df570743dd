/*
 * Reply to an email update, with a boolean result, messages and a success flag.
 */
namespace NorbeNor.Domain.Models;

public class EmailUpdateReturn
{
    public bool data { get; set; }
    public string[] messages { get; set; }
    public bool succeeded { get; set; }
}
