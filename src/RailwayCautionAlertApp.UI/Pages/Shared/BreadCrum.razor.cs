/*
 * Renders a page header bar in three flex parts. The left part holds an optional back button, the
 * title and a LeftSection slot; the middle holds a MiddleSection slot; the right holds
 * RightBeforeSection, an optional add button and RightSection. Which buttons appear depends only
 * on parameters. A non-empty BackUrl shows the back button, and a non-empty InputModal or an
 * attached OnAddNewClick shows the add button. Clicks go through private handlers that navigate
 * and then raise the matching callbacks.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace RailwayCautionAlertApp.UI.Pages.Shared
{
    public class BreadCrum : ComponentBase
    {
        /// <summary>
        /// Raised after navigation when the back button is clicked. It is optional, since
        /// InvokeAsync on an unset EventCallback does nothing.
        /// </summary>
        [Parameter]
        public EventCallback OnBackClick { get; set; }
        /// <summary>
        /// Raised by the add button. Attaching it is enough to show a plain add button even when
        /// InputModal is empty.
        /// </summary>
        [Parameter]
        public EventCallback OnAddNewClick { get; set; }

        /// <summary>
        /// Used only by clickBack to navigate to BackUrl.
        /// </summary>
        [Inject]
        NavigationManager navigationManager { get; set; }
        /// <summary>
        /// EditorRequired makes the Razor compiler warn when a caller omits Title. At run time an
        /// omitted Title still defaults to empty.
        /// </summary>
        [Parameter]
        [EditorRequired]
        public string Title { get; set; } = "";
        /// <summary>
        /// The render reads BackUrl.Length, so this must not be null. An empty string hides the
        /// back button.
        /// </summary>
        [Parameter]
        public string BackUrl { get; set; } = "";
        /// <summary>
        /// Holds a modal element id without the # prefix; the render prepends it, so "editModal"
        /// becomes the target "#editModal". An empty value leaves the add button to the
        /// OnAddNewClick check, and null cannot be used because Length is read.
        /// </summary>
        [Parameter]
        public string InputModal { get; set; } = "";
        [Parameter]
        public string CssClass { get; set; } = "";
        /// <summary>
        /// An empty caption drops the icon's me-2 margin, so no gap is left after the plus icon.
        /// </summary>
        [Parameter]
        public string AddNewCaption { get; set; } = "Add New";
        /// <summary>
        /// The slot fragments default to null!. AddContent with a null fragment adds nothing, so an
        /// unset slot leaves its container empty.
        /// </summary>
        [Parameter]
        public RenderFragment LeftSection { get; set; } = null!;

        [Parameter]
        public RenderFragment MiddleSection { get; set; } = null!;
        [Parameter]
        public RenderFragment RightBeforeSection { get; set; } = null!;
        [Parameter]
        public RenderFragment RightSection { get; set; } = null!;

        /// <summary>
        /// The two add-button branches use separate sequence numbers so that the diff treats them
        /// as different frames when InputModal or OnAddNewClick changes between renders.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            // CssClass is appended after a space, so callers add classes rather than replace the
            // defaults.
            __builder.AddAttribute(1, "class", "bg-light rounded mb-1 " + CssClass);
            __builder.AddAttribute(2, "b-12q82wpwmh");
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "shadow-sm py-1 px-3");
            __builder.AddAttribute(5, "b-12q82wpwmh");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "d-flex justify-content-between");
            __builder.AddAttribute(8, "b-12q82wpwmh");

            // BackButton + title Start

            __builder.OpenElement(9, "div");
            __builder.AddAttribute(10, "class", "d-flex title");
            __builder.AddAttribute(11, "b-12q82wpwmh");


            if (BackUrl.Length > 0)
            {
                __builder.OpenElement(12, "div");
                __builder.AddAttribute(13, "class", "btn btn-light me-2");
                // The EventCallback factory, with this component as receiver, makes Blazor
                // re-render this component once the handler's synchronous part returns.
                __builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, clickBack));
                __builder.AddAttribute(15, "b-12q82wpwmh");
                __builder.AddMarkupContent(16, "<i class=\"fa-solid fa-angle-left mx-2 text-app\" b-12q82wpwmh></i>");
                __builder.CloseElement();
            }
            __builder.OpenElement(17, "div");
            __builder.AddAttribute(18, "class", "py-2");
            __builder.AddAttribute(19, "b-12q82wpwmh");
            // Title is added as text, so any markup in it shows literally instead of being parsed
            // as with AddMarkupContent.
            __builder.AddContent(20, Title);
            __builder.CloseElement();

            __builder.AddMarkupContent(21, "\r\n                ");
            __builder.OpenElement(22, "div");
            __builder.AddAttribute(23, "class", "mx-2");
            __builder.AddAttribute(24, "b-12q82wpwmh");
            __builder.AddContent(25, LeftSection);
            __builder.CloseElement();

            __builder.CloseElement();
            // BackButton + title End


            __builder.AddMarkupContent(26, "\r\n            ");
            __builder.OpenElement(27, "div");
            __builder.AddAttribute(28, "b-12q82wpwmh");
            __builder.AddContent(29, MiddleSection);
            __builder.CloseElement();

            __builder.AddMarkupContent(30, "\r\n            ");
            __builder.OpenElement(31, "div");
            __builder.AddAttribute(32, "class", "d-flex text-end");
            __builder.AddAttribute(33, "b-12q82wpwmh");
            __builder.AddContent(34, RightBeforeSection);

            // InputModal wins over the callback check. When it is non-empty, the button opens the
            // Bootstrap modal through its data attributes and also raises OnAddNewClick. Only when
            // it is empty does an attached OnAddNewClick produce a button with no modal
            // attributes.
            if (InputModal.Length > 0)
            {
                __builder.OpenElement(35, "button");
                __builder.AddAttribute(36, "class", "btn btn-outline-app mt-2");
                __builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAddNew));
                __builder.AddAttribute(38, "data-bs-toggle", "modal");
                __builder.AddAttribute(39, "data-bs-target", "#" + InputModal);
                __builder.AddAttribute(40, "b-12q82wpwmh");
                __builder.OpenElement(41, "i");
                __builder.AddAttribute(42, "class", "fa-solid fa-plus  " + (AddNewCaption.Length > 0 ? "me-2" : ""));
                __builder.AddAttribute(43, "b-12q82wpwmh");
                __builder.CloseElement();
                // This branch puts a text space before the caption; the callback-only branch below
                // does not.
                __builder.AddContent(44, " ");
                __builder.AddContent(45, AddNewCaption);
                __builder.CloseElement();
            }
            else if (OnAddNewClick.HasDelegate)
            {
                __builder.OpenElement(46, "button");
                __builder.AddAttribute(47, "class", "btn btn-outline-app mt-2");
                __builder.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnAddNew));
                __builder.AddAttribute(49, "b-12q82wpwmh");
                __builder.OpenElement(50, "i");
                __builder.AddAttribute(51, "class", "fa-solid fa-plus " + (AddNewCaption.Length > 0 ? "me-2" : ""));
                __builder.AddAttribute(52, "b-12q82wpwmh");
                __builder.CloseElement();
                __builder.AddContent(53, AddNewCaption);
                __builder.CloseElement();
            }

            // RightSection renders after any add button, inside the same right-aligned flex block.
            __builder.AddContent(54, RightSection);
            __builder.CloseElement();

            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        /// <summary>
        /// Navigates before raising OnBackClick, so the handler runs after the location has
        /// changed. The two false arguments neither force a full page load nor replace the current
        /// history entry.
        /// </summary>
        private async void clickBack()
        {
            navigationManager.NavigateTo(BackUrl, false, false);

            await OnBackClick.InvokeAsync();

        }
        /// <summary>
        /// Only raises OnAddNewClick. Any modal is opened by the Bootstrap data attributes on the
        /// button, not here.
        /// </summary>
        private async void OnAddNew()
        {

            await OnAddNewClick.InvokeAsync();
        }
    }


}
