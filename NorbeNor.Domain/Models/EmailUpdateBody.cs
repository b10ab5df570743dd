/*
 * Request body naming an account id and the new email address to set.
 */
namespace NorbeNor.Domain.Models;

public class EmailUpdateBody
{
    public int id { get; set; }
    public string newEmailAddress { get; set; }
}
