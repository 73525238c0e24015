/*
 * Renders the application shell around each routed page and decides how much of it to show. Until
 * the inherited isLoaded flag is true nothing is rendered. Users who are not authenticated, and
 * authenticated users on a URL containing "/print/", get only the page Body. Other authenticated
 * users get a PageAnimation wrapper holding a top navbar with an avatar or initials, a greeting
 * and a user menu, then the Body, then an offcanvas side menu whose links depend on
 * ApplicationService.IsAdmin. The print decision comes from currentUrl, which is set once in
 * OnInitialized and again on every LocationChanged event, and each update asks for a re-render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using SnkNetBlazor.Components;
using SnkNetBlazor.Services;
using RailwayCautionAlertApp.UI.Services;

namespace RailwayCautionAlertApp.UI
{
    /// <summary>
    /// Layout component that writes its render tree by hand in BuildRenderTree instead of from
    /// Razor markup, and relies on members of MainLayoutBase such as isLoaded, Body, AuthService,
    /// StaticValueService, ApplicationService and navigationManager.
    /// </summary>
    public class MainLayout : MainLayoutBase
    {
        /// <summary>
        /// Used only in AfterLoaded to call the page script after loading.
        /// </summary>
        [Inject] private IJSRuntime jsRuntime { get; set; }
        /// <summary>
        /// Absolute URI of the current page. It stays empty until OnInitialized and is read only by
        /// CheckPrintPage.
        /// </summary>
        private string currentUrl = "";
        /// <summary>
        /// True when currentUrl contains "/print/". BuildRenderTree then outputs Body with no
        /// navbar, side menu or animation wrapper.
        /// </summary>
        private bool isprintpage = false;

        /// <summary>
        /// Every sequence number is a literal and must stay unique and fixed to its call site,
        /// because Blazor's diff matches frames by these numbers between renders. Gaps in the
        /// numbering are harmless, but renumbering or reusing a value can make unrelated content
        /// re-render or be matched wrongly.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            #region Apply your main layout design

            // While loading is unfinished the method adds no frames at all, so not even Body
            // appears.
            if (isLoaded)
            {
                // Any value other than true, including false, falls through to the else branch,
                // which renders Body alone.
                if (AuthService.IsAuth == true)
                {
                    // Print views skip all chrome and return early, so the PageAnimation wrapper
                    // is never opened for them.
                    if (isprintpage == true)
                    {
                        __builder.AddContent(0, Body);
                        return;
                    }

                    #region Top Panel
                    // All of the shell is passed as PageAnimation's ChildContent fragment, so
                    // every element below is built inside this lambda with __builder2.
                    __builder.OpenComponent<PageAnimation>(1);
                    __builder.AddAttribute(2, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder2) =>
                    {
                        __builder2.OpenElement(3, "div");
                        __builder2.AddAttribute(4, "class", "container-fluid1 bg-light");

                        #region Navbar
                        __builder2.OpenElement(5, "nav");
                        __builder2.AddAttribute(6, "class", "navbar navbar-dark navbar-expand-lg top-panel fixed-top");
                        {
                            __builder2.OpenElement(9, "div");
                            __builder2.AddAttribute(10, "class", "container-fluid py-2");
                            {
                                __builder2.OpenElement(11, "div");
                                __builder2.AddAttribute(12, "class", "d-flex w-100");
                                // The toggler's data-bs-target "#sidebar" must match the id given
                                // to the offcanvas panel further down, or the button will not open
                                // the side menu.
                                __builder2.AddMarkupContent(13, "<div class=\"d-flex\"><button class=\"navbar-toggler\" type=\"button\" data-bs-toggle=\"offcanvas\" data-bs-target=\"#sidebar\" aria-controls=\"sidebar\"><span class=\"navbar-toggler-icon\"></span></button>\r\n\r\n                                    <a class=\"b-500 fs-160\" href=\"#\"><img class=\"logo\" src=\"/_content/RailwayCautionAlertApp.UI/images/logo.png\"></a>\r\n                                    <div class=\"text-white text-nowrap b-500 fs-200\">Railway Caution Alert</div></div>\r\n                                <div class=\"text-center w-100 d-none d-lg-block\"></div>\r\n\r\n                                ");
                                // Right-aligned group that holds the avatar, the greeting and the
                                // user dropdown.
                                __builder2.OpenElement(17, "div");
                                __builder2.AddAttribute(18, "class", "flex-grow-1 d-flex justify-content-end");
                                __builder2.OpenElement(19, "div");
                                __builder2.AddAttribute(20, "class", "d-flex align-items-center flex-nowrap text-nowrap");

                                {
                                    __builder2.OpenElement(22, "div");
                                    __builder2.AddAttribute(23, "class", "b-600 d-flex");
                                    {
                                        __builder2.OpenElement(24, "div");
                                        __builder2.AddAttribute(25, "class", "d-flex align-middle");
                                        {
                                            __builder2.OpenElement(26, "div");
                                            __builder2.AddAttribute(27, "class", "ms-2");

                                            // A non-empty value is treated as a file name under
                                            // /Uploads/, so "u12.png" gives the src
                                            // "/Uploads/u12.png". A null value makes the
                                            // comparison false, so the initials badge is shown
                                            // instead.
                                            var userphotourl = StaticValueService.UserInfoImage;
                                            if (userphotourl?.Length > 0)
                                            {
                                                __builder2.OpenElement(29, "div");
                                                __builder2.AddAttribute(30, "class", "btn rounded-circle  bg-white shadow-sm p-0 dp");
                                                {
                                                    __builder2.OpenElement(31, "img");
                                                    __builder2.AddAttribute(32, "src", "/Uploads/" + userphotourl);
                                                    __builder2.CloseElement();
                                                }
                                                __builder2.CloseElement();
                                            }
                                            else
                                            {
                                                __builder2.OpenElement(34, "div");
                                                __builder2.AddAttribute(35, "class", "btn rounded-circle bg-white shadow-sm");
                                                {
                                                    __builder2.OpenElement(36, "div");
                                                    __builder2.AddAttribute(37, "class", "b-600 fs-110 py-1");
                                                    // Takes the first letter of the first name, for
                                                    // example "Maria" gives "M". "AD" is shown when the
                                                    // FirstName entry is missing, null or empty.
                                                    var firstName = StaticValueService.UserInfo.AdditionalData["FirstName"]?.ToString();
                                                    __builder2.AddContent(38, firstName?.Length > 0 ? firstName[0].ToString() : "AD");
                                                    // Last-name initial is written straight after the
                                                    // first, so "Maria" and "Lopez" render as "ML". A
                                                    // missing, null or empty entry adds nothing.
                                                    var lastName = StaticValueService.UserInfo.AdditionalData["LastName"]?.ToString();
                                                    __builder2.AddContent(39, lastName?.Length > 0 ? lastName[0].ToString() : null);
                                                    __builder2.CloseElement();
                                                }
                                                __builder2.CloseElement();
                                            }
                                            __builder2.CloseElement();
                                            // Whitespace-only markup keeps the spacing between the
                                            // avatar and the greeting that inline elements would
                                            // have in the equivalent markup.
                                            __builder2.AddMarkupContent(40, "\r\n                                                ");
                                            __builder2.OpenElement(41, "div");
                                            __builder2.AddAttribute(42, "class", "p-2");
                                            {
                                                __builder2.OpenElement(43, "div");
                                                __builder2.AddAttribute(44, "class", "pt-2");
                                                {
                                                    __builder2.AddContent(45, "Hi ");
                                                    // The profile Name is used only when
                                                    // StaticValueService.UserInfo.Id is above zero. With
                                                    // an Id of 0 the greeting falls back to
                                                    // AuthService.UserInfo.UserName, as in "Hi jdoe!".
                                                    __builder2.AddContent(46, StaticValueService.UserInfo.Id > 0 ? StaticValueService.UserInfo.Name : AuthService.UserInfo.UserName);
                                                    __builder2.AddContent(47, "!");
                                                }
                                                __builder2.CloseElement();
                                            }
                                            __builder2.CloseElement();
                                        }
                                        __builder2.CloseElement();
                                    }
                                    __builder2.CloseElement();
                                    __builder2.AddMarkupContent(48, "\r\n\r\n\r\n                                        ");
                                    // Dropdown opened by Bootstrap through the
                                    // data-bs-toggle="dropdown" attribute on the button in the
                                    // next markup block, with no C# handler involved.
                                    __builder2.OpenElement(49, "div");
                                    __builder2.AddAttribute(50, "class", "btn-group top-user-menu shadow-sm");
                                    {
                                        __builder2.AddMarkupContent(51, "<button type=\"button\" class=\"btn text-white rounded-circle dropdown-toggle border-0\" data-bs-toggle=\"dropdown\" aria-expanded=\"false\"><i class=\"fa-solid fa-user fs-120\"></i></button>\r\n                                            ");
                                        __builder2.OpenElement(52, "ul");
                                        __builder2.AddAttribute(53, "class", "dropdown-menu dropdown-menu-end");
                                        {
                                            __builder2.OpenElement(54, "li");
                                            {
                                                __builder2.OpenElement(55, "a");
                                                __builder2.AddAttribute(56, "class", "dropdown-item");
                                                __builder2.AddAttribute(57, "href", "#");
                                                __builder2.AddContent(58, "Welcome ");
                                                // Uses the same Name-or-UserName choice as the
                                                // greeting above, so the two should be changed
                                                // together.
                                                __builder2.AddContent(59, StaticValueService.UserInfo.Id > 0 ? StaticValueService.UserInfo.Name : AuthService.UserInfo.UserName);
                                                __builder2.CloseElement();
                                            }
                                            __builder2.CloseElement();
                                            __builder2.AddMarkupContent(60, "\r\n                                                ");
                                            // The relative "logout" href goes to the same route as
                                            // the side menu's Logout link.
                                            __builder2.AddMarkupContent(61, """<li><a class="dropdown-item" href="logout">Log Out</a></li>""");
                                        }
                                        __builder2.CloseElement();
                                    }
                                    __builder2.CloseElement();
                                }
                                // These closes end, in order, the inner flex group, the
                                // right-aligned group, the d-flex row and the container. Each
                                // OpenElement needs exactly one CloseElement, or the rendered tree
                                // nests wrongly.
                                __builder2.CloseElement();
                                __builder2.CloseElement();
                                __builder2.CloseElement();
                            }
                            __builder2.CloseElement();
                        }

                        // Closes the nav opened for the navbar.
                        __builder2.CloseElement();
                        #endregion

                        __builder2.AddMarkupContent(62, "\r\n                    ");
                        // The main area comes after the fixed-top navbar and holds the page
                        // content inside three nested flex containers.
                        __builder2.OpenElement(63, "main");
                        __builder2.AddAttribute(64, "class", "bg-light py-lg-1 rounded-3 d-flex flex-grow-1");
                        {
                            __builder2.OpenElement(65, "div");
                            __builder2.AddAttribute(66, "class", "container-fluid  py-2 d-flex align-items-stretch flex-grow-1");

                            #region Body
                            __builder2.OpenElement(67, "div");
                            __builder2.AddAttribute(68, "class", "bg-white rounded-3 shadow d-flex align-items-stretch flex-grow-1");
                            {
                                __builder2.OpenElement(69, "div");
                                __builder2.AddAttribute(70, "class", "flex-grow-1");
                                // The routed page's content is rendered here, inside the white
                                // card.
                                __builder2.AddContent(71, Body);
                                __builder2.CloseElement();
                            }

                            __builder2.CloseElement();

                            __builder2.CloseElement();
                            #endregion
                        }

                        // Closes main. The side menu that follows is a sibling of it inside the
                        // outer container div.
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(72, "\r\n\r\n                    ");

                        #region Left panel
                        // Offcanvas side panel. The id "sidebar" ties it to the navbar toggler,
                        // and data-bs-parent names the outer container.
                        __builder2.OpenElement(73, "div");
                        __builder2.AddAttribute(74, "class", "offcanvas offcanvas-start border-0 leftpanel rounded-end-1");
                        __builder2.AddAttribute(75, "tabindex", "-1");
                        __builder2.AddAttribute(76, "id", "sidebar");
                        __builder2.AddAttribute(77, "aria-labelledby", "sidebarLabel");
                        __builder2.AddAttribute(78, "data-bs-parent", ".container-fluid");
                        {
                            __builder2.AddMarkupContent(79, "<div class=\"offcanvas-header\"><button type=\"button\" class=\"btn btn-closemenu d-lg-none\" data-bs-dismiss=\"offcanvas\" aria-label=\"Close\"><i class=\"fa-solid fa-times fa-2x text-white\"></i></button></div>\r\n                        ");
                            __builder2.OpenElement(80, "div");
                            __builder2.AddAttribute(81, "class", "offcanvas-body p-0");
                            {
                                __builder2.OpenElement(82, "div");
                                __builder2.AddAttribute(83, "class", "left-menu text-center");
                                {
                                    // The Dashboard link is rendered only for admins. NavLink
                                    // marks it active when the current URL matches its href.
                                    if (ApplicationService.IsAdmin)
                                    {
                                        __builder2.OpenComponent<NavLink>(84);
                                        __builder2.AddAttribute(85, "class", "d-flex");
                                        __builder2.AddAttribute(86, "href", "dashboard");
                                        __builder2.AddAttribute(87, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder3) =>
                                        {
                                            __builder3.AddMarkupContent(88, "<div><i class=\"fa-solid fa-gauge-high mx-3\"></i></div>\r\n                                        ");
                                            __builder3.AddMarkupContent(89, """<div class="d-md-none1">Dashboard</div>""");
                                        }));
                                        __builder2.CloseComponent();
                                    }
                                    // A separate admin check adds the Setup link with its own
                                    // sequence numbers, so either block can be changed without
                                    // disturbing the other.
                                    if (ApplicationService.IsAdmin)
                                    {
                                        __builder2.OpenComponent<NavLink>(96);
                                        __builder2.AddAttribute(97, "class", "d-flex");
                                        __builder2.AddAttribute(98, "href", "setup");
                                        __builder2.AddAttribute(99, "title", "Setup");
                                        __builder2.AddAttribute(100, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder3) =>
                                        {
                                            __builder3.AddMarkupContent(101, "<div><i class=\"fa-solid fa-screwdriver-wrench mx-3\"></i></div>\r\n                                        ");
                                            __builder3.AddMarkupContent(102, """<div class="d-md-none1">Setups</div>""");
                                        }));
                                        __builder2.CloseComponent();
                                    }

                                    // Logout is outside the admin checks, so every authenticated
                                    // user gets this link.
                                    __builder2.OpenComponent<NavLink>(103);
                                    __builder2.AddAttribute(104, "class", "d-flex");
                                    __builder2.AddAttribute(105, "href", "logout");
                                    __builder2.AddAttribute(106, "title", "Logout");
                                    __builder2.AddAttribute(107, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder3) =>
                                    {
                                        __builder3.AddMarkupContent(108, "<div><i class=\"fa-solid fa-right-from-bracket mx-3\"></i></div>\r\n                                    ");
                                        __builder3.AddMarkupContent(109, """<div class="d-md-none1">Logout</div>""");
                                    }));
                                    __builder2.CloseComponent();
                                }
                                __builder2.CloseElement();
                            }
                            __builder2.CloseElement();
                        }
                        __builder2.CloseElement();
                        #endregion

                        // Closes the outer container div opened at the start of the ChildContent
                        // fragment.
                        __builder2.CloseElement();
                    }));
                    // Closes PageAnimation. The return that follows stops the method from falling
                    // into the unauthenticated branch.
                    __builder.CloseComponent();
                    #endregion

                    return;
                }
                else
                {
                    // Unauthenticated users get only the page content, with no navbar or menu,
                    // under a sequence number distinct from the print branch's.
                    __builder.AddContent(110, Body);
                    return;
                }
            }

            #endregion
        }

        /// <summary>
        /// Subscribes to navigation before reading the URI, so a print or non-print page is
        /// detected both on first render and after later in-app navigation.
        /// </summary>
        protected override void OnInitialized()
        {
            navigationManager.LocationChanged += OnLocationChanged;

            // Trim removes surrounding whitespace before the "/print/" substring test.
            currentUrl = navigationManager.Uri.Trim();
            // Sets isprintpage before the first render. The StateHasChanged call inside it only
            // queues a render.
            CheckPrintPage();
        }

        /// <summary>
        /// Calls the global JavaScript function AfterPageLoaded. The returned task is not awaited,
        /// so this method returns before the script call finishes.
        /// </summary>
        protected override void AfterLoaded()
        {
            jsRuntime.InvokeVoidAsync("AfterPageLoaded");
        }

        /// <summary>
        /// Saves the current URI into StaticValueService.PrevUrl before navigating to "choosefarm",
        /// so the address being left is what gets stored.
        /// </summary>
        private void ClickChooseFarm()
        {
            StaticValueService.PrevUrl = navigationManager.Uri;
            navigationManager.NavigateTo("choosefarm");
        }

        /// <summary>
        /// Runs on every navigation inside the app. e.Location is the new absolute URI, and it
        /// replaces currentUrl before the print check runs again.
        /// </summary>
        void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            currentUrl = e.Location;
            CheckPrintPage();
        }

        void CheckPrintPage()
        {
            isprintpage = currentUrl.IndexOf("/print/") >= 0;
            // A re-render is requested so a change between print and normal layout shows without
            // waiting for another event.
            this.StateHasChanged();
        }
    }
}
