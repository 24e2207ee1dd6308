// Client-side functions the pages and the code's HTML call.
function popupwindow(name, url, width, height) {
	window.open(url, name, 'width=' + width + ',height=' + height + ',resizable=yes,scrollbars=yes');
}
// The element of a tag whose id ends with idEnd (user controls prefix their IDs).
function elementEndingWith(doc, tag, idEnd) {
	var list = doc.getElementsByTagName(tag);
	for (var i = 0; i < list.length; i++)
		if (list[i].id && list[i].id.substr(list[i].id.length - idEnd.length) == idEnd) return list[i];
	return null;
}
function checkAgreement() {
	var rules = elementEndingWith(document, 'input', 'chkRules');
	if (rules && !rules.checked) { alert('Please agree to the rules first.'); return false; }
	return true;
}
function updateAttachmentCount(count, win) {
	var label = win && !win.closed ? elementEndingWith(win.document, 'span', 'lblAttachmentCount') : null;
	if (label) label.innerHTML = count;
}
function sign(signature) {
	var message = elementEndingWith(document, 'textarea', 'txtMessage');
	if (message) message.value += '\r\n' + signature;
}
function textCounter(field, counter, max) {
	if (field.value.length > max) field.value = field.value.substring(0, max);
	else counter.value = max - field.value.length;
}
function PassBack(text) {
	var message = window.opener ? elementEndingWith(window.opener.document, 'textarea', 'txtMessage') : null;
	if (message) message.value += text;
}
function ExpandSection(section, img) {
	var open = section.style.display == 'none';
	section.style.display = open ? '' : 'none';
	if (img) img.src = 'cbbs_images/' + (open ? 'collapse' : 'expand') + '.gif';
}
function ExpandShortBody(shortBody) {
	shortBody.style.display = shortBody.style.display == 'none' ? '' : 'none';
}
function ExpandCollapseAll(idList) {
	var ids = idList.split(',');
	for (var i = 0; i < ids.length; i++)
		ExpandSection(document.getElementById('c' + ids[i]), document.images['img' + ids[i]]);
}
function confirmReplyDelete() {
	return confirm('Delete this reply?');
}
function confirmDelete() {
	return confirm('Are you sure you want to delete?');
}
// HTML editor popup: edits the opener's field named editorFieldName (set by htmleditor.aspx).
function editorOpenerField() {
	if (!window.opener || !editorFieldName) return null;
	var d = window.opener.document;
	return d.getElementsByName(editorFieldName)[0] || d.getElementById(editorFieldName);
}
function editorLoad() {
	var f = editorOpenerField();
	if (f) document.getElementById('txtMessage').value = f.value;
}
function editorSave() {
	var f = editorOpenerField();
	if (f) f.value = document.getElementById('txtMessage').value;
	window.close();
}
// Image browser (htmleditor_imagelookup.aspx).
function previewImage(url, width, height) {
	var img = document.getElementById('imgPreview');
	img.src = url;
	if (width > 0) { img.width = width; img.height = height; }
}
function selectImage(url, width, height) {
	document.getElementById('txtUrl').value = url;
	document.getElementById('txtWidth').value = width;
	document.getElementById('txtHeight').value = height;
	previewImage(url, width, height);
}
function imageTag() {
	var tag = '<img src="' + document.getElementById('txtUrl').value + '"';
	var attrs = { width: 'txtWidth', height: 'txtHeight', alt: 'txtAlt', border: 'txtBorder', hspace: 'txtHSpace', vspace: 'txtVSpace' };
	for (var a in attrs) {
		var v = document.getElementById(attrs[a]).value;
		if (v != '') tag += ' ' + a + '="' + v.replace(/"/g, '&quot;') + '"';
	}
	return tag + '>';
}
function selectAllForDelete() {
	var all = elementEndingWith(document, 'input', 'chkDeleteAll');
	var boxes = document.getElementsByTagName('input');
	for (var i = 0; i < boxes.length; i++)
		if (/chkDelete$|^delete$/.test(boxes[i].name)) boxes[i].checked = all.checked;
}
function confirmDeleteGroup(title) {
	return confirm('Delete the group "' + title + '"?');
}
function confirmDeleteForum(title) {
	return confirm('Delete the forum "' + title + '" and all its posts?');
}
// Group security: the user picker popup, and its pick sent back to the opener.
function openUserSelection(groupId, groupName) {
	popupwindow('selectuser', 'selectuser.aspx?gid=' + groupId + '&groupname=' + groupName, '700', '500');
}
function addUser(userId, groupId, groupName, key) {
	window.opener.location = 'security.aspx?gid=' + groupId + '&groupname=' + groupName + '&adduser=' + userId + '&key=' + key;
	window.close();
}
