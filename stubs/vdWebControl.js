// Stand-in for the drawing library's web viewer vdWebControl.js (a renderer that no registry serves):
// instead of drawing the exported .vds script, it shows the script's text in the given element.
function vdWebControlOpen(element, url) {
    var request = new XMLHttpRequest();
    request.onload = function () { element.textContent = request.responseText; };
    request.open("GET", url);
    request.send();
}
