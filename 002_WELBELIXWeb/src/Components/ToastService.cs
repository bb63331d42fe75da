using WELBELIX.Core.Enums;

namespace WELBELIX.Web.Components
{
    public record Toast(string Message, ToastType Type);

    /// <summary>The toasts shown in this circuit; MainLayout's ToastHost shows them for a few seconds.</summary>
    public class ToastService
    {
        public List<Toast> Toasts { get; } = new();
        public event Action? Changed;

        public Task ShowToastAsync(string message, ToastType type = ToastType.Success)
        {
            var toast = new Toast(message, type);
            Toasts.Add(toast);
            Changed?.Invoke();
            _ = Task.Delay(TimeSpan.FromSeconds(5)).ContinueWith(_ =>
            {
                Toasts.Remove(toast);
                Changed?.Invoke();
            });
            return Task.CompletedTask;
        }
    }
}
