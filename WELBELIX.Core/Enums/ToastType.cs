/*
 * Kind of toast; Success is 0 and so the default value.
 */
namespace WELBELIX.Core.Enums;

public enum ToastType
{
    Success,
    Error
}
