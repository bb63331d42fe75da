using Microsoft.AspNetCore.Components;

namespace WELBELIX.Web.Components
{
    /// <summary>
    /// The body of a dialog shown through IModalDialogService. It owns a service scope of its
    /// own, so what it loads and saves does not mix with the page's.
    /// </summary>
    public class WELBELIXModalBase : OwningComponentBase
    {
        [CascadingParameter] public ModalDialogInstance Dialog { get; set; } = default!;
        [Inject] public ToastService ToastService { get; set; } = default!;

        public bool Initialized { get; private set; }

        public void SetInitialized() => Initialized = true;

        public Task ModalDialogCancel() => Dialog.CloseAsync(new ModalDialogResult(false, null));

        public Task ModalDialogClose(object entry) => Dialog.CloseAsync(new ModalDialogResult(true, entry));
    }
}
