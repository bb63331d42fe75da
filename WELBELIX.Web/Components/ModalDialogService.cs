/*
 * Keeps the list of dialogs open in a circuit and lets a caller await how each one ends. ShowAsync
 * wraps the title, body, size and closable flag in a ModalDialogInstance, appends it to Dialogs
 * and raises Changed so the host can render it. The caller then awaits the instance's Result.
 * CloseAsync on the instance removes it through the service, raises Changed again, and completes
 * Result with the given outcome.
 */
using Microsoft.AspNetCore.Components;

namespace WELBELIX.Web.Components
{
    public enum ModalDialogSize
    {
        Default
    }

    public record ModalDialogResult(bool Succeeded, object? Entry);

    public interface IModalDialogService
    {
        List<ModalDialogInstance> Dialogs { get; }
        event Action? Changed;
        Task<ModalDialogInstance> ShowAsync(string title, RenderFragment body, ModalDialogSize size, bool closable);
    }

    public class ModalDialogInstance
    {
        private readonly TaskCompletionSource<ModalDialogResult> _result = new();
        private readonly ModalDialogService _service;

        public ModalDialogInstance(ModalDialogService service, string title, RenderFragment body, ModalDialogSize size, bool closable)
        {
            _service = service;
            Title = title;
            Body = body;
            Size = size;
            Closable = closable;
        }

        public string Title { get; }
        public RenderFragment Body { get; }
        public ModalDialogSize Size { get; }
        /// <summary>Whether the dialog's header offers a button that cancels it.</summary>
        public bool Closable { get; }
        public Task<ModalDialogResult> Result => _result.Task;

        public Task CloseAsync(ModalDialogResult result)
        {
            _service.Remove(this);
            // TrySetResult keeps the first outcome if a dialog is closed twice, though Remove and
            // Changed still run again.
            _result.TrySetResult(result);
            return Task.CompletedTask;
        }
    }

    /// <summary>The dialogs open in this circuit; MainLayout's ModalHost shows them.</summary>
    public class ModalDialogService : IModalDialogService
    {
        public List<ModalDialogInstance> Dialogs { get; } = new();
        public event Action? Changed;

        public Task<ModalDialogInstance> ShowAsync(string title, RenderFragment body, ModalDialogSize size, bool closable)
        {
            var dialog = new ModalDialogInstance(this, title, body, size, closable);
            Dialogs.Add(dialog);
            Changed?.Invoke();
            // The returned task is already complete, so the caller gets the instance at once; how
            // the dialog ends arrives later through its Result.
            return Task.FromResult(dialog);
        }

        internal void Remove(ModalDialogInstance dialog)
        {
            Dialogs.Remove(dialog);
            Changed?.Invoke();
        }
    }
}
