/*
 * Sign-in form input; both fields are required, so null, empty or whitespace-only values fail
 * validation, and the labels are looked up in Resource.
 */
using System.ComponentModel.DataAnnotations;
using WELBELIX.Core.Resources;

namespace WELBELIX.Core.Models.Web.Account;

public class LoginModel
{
    [Required]
    [Display(Name = nameof(Resource.Display_UserNameOrEmail), ResourceType = typeof(Resource))]
    public string? UserNameOrEmail { get; set; }

    [Required]
    [DataType(DataType.Password)]
    [Display(Name = nameof(Resource.Display_Password), ResourceType = typeof(Resource))]
    public string? Password { get; set; }
}
