// Stand-in for the maker's Blazor framework: the script its modal service calls.
window.snkModal = function (id, show) {
    var element = document.getElementById(id);
    if (!element) return;
    var modal = bootstrap.Modal.getOrCreateInstance(element);
    if (show) modal.show(); else modal.hide();
};
