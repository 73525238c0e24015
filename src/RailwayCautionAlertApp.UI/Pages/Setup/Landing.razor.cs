/*
 * Builds the /setup menu page directly with a render tree builder. A page animation wrapper holds
 * a breadcrumb header and a Bootstrap row with three link lists: application, user and location
 * setups. Every menu entry is a NavLink inside a list item. The only branch is the Employees link,
 * which is emitted only when ApplicationService.IsAdmin is true at the moment the tree is built.
 * The page keeps no state besides its title and handles no events of its own; all navigation comes
 * from the links and from the breadcrumb's back button.
 */
using Microsoft.AspNetCore.Components;
using RailwayCautionAlertApp.UI.Services;

namespace RailwayCautionAlertApp.UI.Pages.Setup
{
    /// <summary>
    /// The Route attribute registers this component with the router at /setup. The breadcrumb's
    /// BackUrl of "/" then takes the user from here back to the site root.
    /// </summary>
    [Route("/setup")]
    public class Landing : ComponentBase
    {
        /// <summary>
        /// Passed to the breadcrumb as its Title on every render. Nothing reassigns it, so the
        /// header always reads Setup unless this initial value is changed.
        /// </summary>
        string pageTitle = "Setup";

        /// <summary>
        /// Every Open call must be matched by a Close in the same nesting order, or the tree is
        /// malformed. The integer sequence numbers mark source positions for Blazor's diffing, so
        /// each call site keeps its own literal number. Gaps are allowed, which is why the skipped
        /// admin block needs no renumbering.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // PageAnimation receives the whole page as its ChildContent fragment, so everything
            // below renders inside it, and its CloseComponent has to come last.
            __builder.OpenComponent<SnkNetBlazor.Components.PageAnimation>(0);
            // PageAnimation invokes this lambda with its own builder when it renders its child
            // content, so the frames added here belong to that nested fragment.
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // The breadcrumb's BackUrl is non-empty, so it shows its back button. No
                // InputModal or OnAddNewClick is passed, so it shows no add button; only the title
                // and the left slot are filled.
                __builder2.OpenComponent<RailwayCautionAlertApp.UI.Pages.Shared.BreadCrum>(2);
                __builder2.AddComponentParameter(3, "Title", pageTitle);
                __builder2.AddComponentParameter(4, "BackUrl", "/");
                // LeftSection is an empty styled div, which fills the breadcrumb's left slot
                // without any visible text.
                __builder2.AddAttribute(5, "LeftSection", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(6, "<div class=\"fs-80 pt-1\" b-kk56fjzcjy></div>");
                }
                ));
                __builder2.CloseComponent();
                // Whitespace text nodes like this one come from the template's formatting and only
                // affect spacing between inline elements.
                __builder2.AddMarkupContent(7, "\r\n    ");
                __builder2.OpenElement(8, "div");
                __builder2.AddAttribute(9, "class", "container-fluid");
                // The bare attribute added to each element is the marker Blazor CSS isolation uses
                // to apply this page's scoped styles. An element built without it loses those
                // styles.
                __builder2.AddAttribute(10, "b-kk56fjzcjy");
                __builder2.AddMarkupContent(11, "<div class=\"py-2\" b-kk56fjzcjy></div>\r\n        ");
                // The row holds three columns. With col-md-4 col-lg-3, each column takes a third
                // of the width from the md breakpoint and a quarter from lg, and the lists stack
                // one above another on smaller screens.
                __builder2.OpenElement(12, "div");
                __builder2.AddAttribute(13, "class", "row");
                __builder2.AddAttribute(14, "b-kk56fjzcjy");

                __builder2.OpenElement(15, "div");
                __builder2.AddAttribute(16, "class", "col-md-4 col-lg-3 pb-3");
                __builder2.AddAttribute(17, "b-kk56fjzcjy");
                __builder2.OpenElement(18, "ul");
                __builder2.AddAttribute(19, "class", "list-group");
                __builder2.AddAttribute(20, "b-kk56fjzcjy");
                // The header item has a static active class and aria-current, so it is always
                // highlighted. This differs from the NavLinks, which add or remove their own
                // active class depending on the current URL.
                __builder2.AddMarkupContent(21, "<li class=\"list-group-item text-center b-600 active\" aria-current=\"true\" b-kk56fjzcjy>Application Setups</li>\r\n\r\n                    ");

                // Each menu entry repeats the same pattern: a list item, then a NavLink with the
                // nav-link class and a relative href, then an icon-plus-text ChildContent. A new
                // entry needs its own unused sequence numbers.
                __builder2.OpenElement(22, "li");
                __builder2.AddAttribute(23, "class", "list-group-item");
                __builder2.AddAttribute(24, "b-kk56fjzcjy");
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(25);
                __builder2.AddComponentParameter(26, "class", "nav-link");
                // Relative hrefs resolve against the document's base URI, not against /setup. With
                // a base of "/", speedalert opens /speedalert rather than /setup/speedalert.
                __builder2.AddComponentParameter(27, "href", "speedalert");
                __builder2.AddAttribute(28, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(29, "<span class=\"fa-solid fa-ellipsis-vertical me-3\" b-kk56fjzcjy></span> Speed Alerts");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(30, "\r\n                    ");

                __builder2.OpenElement(31, "li");
                __builder2.AddAttribute(32, "class", "list-group-item");
                __builder2.AddAttribute(33, "b-kk56fjzcjy");
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(34);
                __builder2.AddComponentParameter(35, "class", "nav-link");
                __builder2.AddComponentParameter(36, "href", "checkpoint");
                __builder2.AddAttribute(37, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(38, "<span class=\"fa-solid fa-ellipsis-vertical me-3\" b-kk56fjzcjy></span> Signals");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(39, "\r\n\r\n                    ");

                __builder2.OpenElement(40, "li");
                __builder2.AddAttribute(41, "class", "list-group-item");
                __builder2.AddAttribute(42, "b-kk56fjzcjy");
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(43);
                __builder2.AddComponentParameter(44, "class", "nav-link");
                __builder2.AddComponentParameter(45, "href", "route");
                __builder2.AddAttribute(46, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(47, "<span class=\"fa-solid fa-ellipsis-vertical me-3\" b-kk56fjzcjy></span> Routes");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(48, "\r\n\r\n                    ");

                __builder2.OpenElement(49, "li");
                __builder2.AddAttribute(50, "class", "list-group-item");
                __builder2.AddAttribute(51, "b-kk56fjzcjy");
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(52);
                __builder2.AddComponentParameter(53, "class", "nav-link");
                __builder2.AddComponentParameter(54, "href", "mast");
                __builder2.AddAttribute(55, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(56, "<span class=\"fa-solid fa-ellipsis-vertical me-3\" b-kk56fjzcjy></span> OHE Mast ");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(57, "\r\n                    ");

                __builder2.OpenElement(58, "li");
                __builder2.AddAttribute(59, "class", "list-group-item");
                __builder2.AddAttribute(60, "b-kk56fjzcjy");
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(61);
                __builder2.AddComponentParameter(62, "class", "nav-link");
                // The Stations, Designation and Department links share the globalsetup path and
                // differ only in their final upper-case segment.
                __builder2.AddComponentParameter(63, "href", "globalsetup/STATION");
                __builder2.AddAttribute(64, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(65, "<span class=\"fa-solid fa-ellipsis-vertical me-3\" b-kk56fjzcjy></span> Stations");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(66, "\r\n                    ");

                __builder2.OpenElement(67, "li");
                __builder2.AddAttribute(68, "class", "list-group-item");
                __builder2.AddAttribute(69, "b-kk56fjzcjy");
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(70);
                __builder2.AddComponentParameter(71, "class", "nav-link");
                __builder2.AddComponentParameter(72, "href", "icon");
                __builder2.AddAttribute(73, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(74, "<span class=\"fa-solid fa-ellipsis-vertical me-3\" b-kk56fjzcjy></span> Signboard Icons");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                // This closes the ul. The py-3 spacer that follows still sits inside the first
                // column, which the next CloseElement ends.
                __builder2.CloseElement();
                __builder2.AddMarkupContent(75, "\r\n                <div class=\"py-3\" b-kk56fjzcjy></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(76, "\r\n\r\n            ");

                // The second column follows the same layout as the first. Its contents depend on
                // the admin flag.
                __builder2.OpenElement(77, "div");
                __builder2.AddAttribute(78, "class", "col-md-4 col-lg-3 pb-3");
                __builder2.AddAttribute(79, "b-kk56fjzcjy");
                __builder2.OpenElement(80, "ul");
                __builder2.AddAttribute(81, "class", "list-group");
                __builder2.AddAttribute(82, "b-kk56fjzcjy");
                __builder2.AddMarkupContent(83, "<li class=\"list-group-item text-center b-600 active\" aria-current=\"true\" b-kk56fjzcjy>User Setups</li>");

                // IsAdmin is read only while this tree is built. A change made after rendering
                // shows up only on the page's next render. When the flag is false, sequence
                // numbers 84 to 91 are simply not emitted, and the list goes straight from the
                // header to Designation.
                if (ApplicationService.IsAdmin)
                {
                    __builder2.OpenElement(84, "li");
                    __builder2.AddAttribute(85, "class", "list-group-item");
                    __builder2.AddAttribute(86, "b-kk56fjzcjy");
                    __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(87);
                    __builder2.AddComponentParameter(88, "class", "nav-link");
                    __builder2.AddComponentParameter(89, "href", "employee");
                    __builder2.AddAttribute(90, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddMarkupContent(91, "<span class=\"fa-solid fa-ellipsis-vertical me-3\" b-kk56fjzcjy></span> Employees");
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                }

                __builder2.OpenElement(92, "li");
                __builder2.AddAttribute(93, "class", "list-group-item");
                __builder2.AddAttribute(94, "b-kk56fjzcjy");
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(95);
                __builder2.AddComponentParameter(96, "class", "nav-link");
                // Designation and Department use the same globalsetup path as Stations, each with
                // its own final segment.
                __builder2.AddComponentParameter(97, "href", "globalsetup/DESIGNATION");
                __builder2.AddAttribute(98, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(99, "<span class=\"fa-solid fa-ellipsis-vertical me-3\" b-kk56fjzcjy></span> Designation");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(100, "\r\n                    ");

                __builder2.OpenElement(101, "li");
                __builder2.AddAttribute(102, "class", "list-group-item");
                __builder2.AddAttribute(103, "b-kk56fjzcjy");
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(104);
                __builder2.AddComponentParameter(105, "class", "nav-link");
                __builder2.AddComponentParameter(106, "href", "globalsetup/DEPARTMENT");
                __builder2.AddAttribute(107, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(108, "<span class=\"fa-solid fa-ellipsis-vertical me-3\" b-kk56fjzcjy></span> Department");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(109, "\r\n                <div class=\"py-3\" b-kk56fjzcjy></div>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(110, "\r\n\r\n            ");

                // The third column lists the location setup links, built the same way as the other
                // two columns.
                __builder2.OpenElement(111, "div");
                __builder2.AddAttribute(112, "class", "col-md-4 col-lg-3 pb-3");
                __builder2.AddAttribute(113, "b-kk56fjzcjy");
                __builder2.OpenElement(114, "ul");
                __builder2.AddAttribute(115, "class", "list-group");
                __builder2.AddAttribute(116, "b-kk56fjzcjy");
                __builder2.AddMarkupContent(117, "<li class=\"list-group-item text-center b-600 active\" aria-current=\"true\" b-kk56fjzcjy>Location Setups</li>\r\n\r\n\r\n                    ");

                __builder2.OpenElement(118, "li");
                __builder2.AddAttribute(119, "class", "list-group-item");
                __builder2.AddAttribute(120, "b-kk56fjzcjy");
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(121);
                __builder2.AddComponentParameter(122, "class", "nav-link");
                // City, State and Country each link to a single-word relative path, resolved
                // against the base URI like the links above.
                __builder2.AddComponentParameter(123, "href", "city");
                __builder2.AddAttribute(124, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(125, "<span class=\"fa-solid fa-ellipsis-vertical me-3\" b-kk56fjzcjy></span> City");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(126, "\r\n                    ");

                __builder2.OpenElement(127, "li");
                __builder2.AddAttribute(128, "class", "list-group-item");
                __builder2.AddAttribute(129, "b-kk56fjzcjy");
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(130);
                __builder2.AddComponentParameter(131, "class", "nav-link");
                __builder2.AddComponentParameter(132, "href", "state");
                __builder2.AddAttribute(133, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(134, "<span class=\"fa-solid fa-ellipsis-vertical me-3\" b-kk56fjzcjy></span> State");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(135, "\r\n                    ");

                __builder2.OpenElement(136, "li");
                __builder2.AddAttribute(137, "class", "list-group-item");
                __builder2.AddAttribute(138, "b-kk56fjzcjy");
                __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Routing.NavLink>(139);
                __builder2.AddComponentParameter(140, "class", "nav-link");
                __builder2.AddComponentParameter(141, "href", "country");
                __builder2.AddAttribute(142, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddMarkupContent(143, "<span class=\"fa-solid fa-ellipsis-vertical me-3\" b-kk56fjzcjy></span> Country");
                }
                ));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(144, "\r\n                <div class=\"py-3\" b-kk56fjzcjy></div>");
                // These three closes end the third column, then the row, then the container-fluid
                // div opened near the top of the fragment.
                __builder2.CloseElement();

                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            ));
            // Ends PageAnimation. It must follow the ChildContent attribute so that the fragment
            // is attached to that component.
            __builder.CloseComponent();
        }
    }
}
