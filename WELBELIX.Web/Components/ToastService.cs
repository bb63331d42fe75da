using WELBELIX.Core.Enums;

namespace WELBELIX.Web.Components
{
    public record Toast(string Message, ToastType Type);

    /// <summary>The toasts shown in this circuit; MainLayout's ToastHost shows them for a few seconds.</summary>
    public class ToastService
    {
        private readonly List<Toast> _toasts = new();
        public event Action? Changed;

        // A toast is taken away on a timer thread while the circuit may be rendering.
        public Toast[] Toasts
        {
            get { lock (_toasts) return _toasts.ToArray(); }
        }

        public Task ShowToastAsync(string message, ToastType type = ToastType.Success)
        {
            var toast = new Toast(message, type);
            lock (_toasts) _toasts.Add(toast);
            Changed?.Invoke();
            _ = Task.Delay(TimeSpan.FromSeconds(5)).ContinueWith(_ =>
            {
                lock (_toasts) _toasts.Remove(toast);
                Changed?.Invoke();
            });
            return Task.CompletedTask;
        }
    }
}
