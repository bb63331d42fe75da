/*
 * A SAML relying party with a name and its assertion attributes, kept as JSON text.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;

namespace WELBELIX.Core.Entities;

public class SamlRelyingParty
{
    public string Id { get; set; } = Guid.NewGuid().ToString();
    public string? Name { get; set; }
    [NotMapped]
    public Dictionary<string, string>? AssertionAttributes
    {
        // Unlike Employee.Attributes, blank JSON gives null here rather than an empty dictionary,
        // and each read makes a new dictionary.
        get
        {
            if (!string.IsNullOrWhiteSpace(AssertionAttributesJson))
                return JsonSerializer.Deserialize<Dictionary<string, string>>(AssertionAttributesJson);
            return null;
        }
        set => AssertionAttributesJson = JsonSerializer.Serialize(value);
    }
    public string? AssertionAttributesJson { get; set; }
}
