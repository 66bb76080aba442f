// welnoRen's additions to the HTML editor's client object: scripts ("<% %>" blocks), data source
// fields ("{Field}"), the unsubscribe link, and the dialogs of the link, image and table buttons
// (freetextbox/ftb.*.aspx, opened with the page's own query string so that they know the mailing).
(function (editor) {
	var popup = function (ftb, page, width, height) {
		window.ftb = ftb;
		var frm = window.open('freetextbox/' + page + window.location.search, '_blank', 'width=' + width + ',height=' + height
			+ ',left=' + ((screen.width - width) / 2) + ',top=' + ((screen.height - height) / 2) + ',resizable=yes,scrollbars=yes,status=no');
		frm.focus();
	};
	// The span of the text around the cursor that starts with open and ends with close, or null.
	var around = function (ftb, open, close) {
		var t = ftb.textArea, text = t.value;
		var start = text.lastIndexOf(open, t.selectionStart);
		if (start < 0) return null;
		var end = text.indexOf(close, start + open.length);
		if (end < 0 || end + close.length < t.selectionEnd) return null;
		var other = text.indexOf(open, start + open.length);
		if (other >= 0 && other < end) return null;
		return { start: start, end: end + close.length, text: text.substring(start, end + close.length) };
	};
	var select = function (ftb, span) {
		ftb.textArea.selectionStart = span.start;
		ftb.textArea.selectionEnd = span.end;
	};

	editor.scripts = [];
	editor.addScript = function (code) {
		this.scripts.push(code);
		return this.scripts.length - 1;
	};
	// The placeholder image of a script; inserted in the HTML, it stands for the script itself.
	editor.getScriptImageElement = function (key) {
		var img = document.createElement('img');
		img.src = 'file.aspx' + window.location.search + '&type=script&code=' + encodeURIComponent(this.scripts[key]);
		img.setAttribute('data-script', key);
		return img;
	};
	var insertElement = editor.insertElement;
	editor.insertElement = function (element, select) {
		var key = element.getAttribute('data-script');
		if (key != null) this.insertHtml(this.scripts[key]);
		else insertElement.call(this, element, select);
	};
	editor.isScriptEmbedded = function () {
		return around(this, '<%', '%>') != null;
	};
	// The script the cursor is in; with bSelect, the script is selected so that what is inserted
	// next replaces it.
	editor.getSelectedScript = function (bSelect) {
		var span = around(this, '<%', '%>');
		if (span == null) return null;
		if (bSelect) select(this, span);
		return span.text;
	};
	editor.isDataSourceField = function () {
		var span = around(this, '{', '}');
		return span != null && /^\{[^{}<>\s][^{}<>]*\}$/.test(span.text);
	};
	// The name of the data source field the cursor is in, selected with bSelect.
	editor.getSelectedDataSourceField = function (bSelect) {
		if (!this.isDataSourceField()) return null;
		var span = around(this, '{', '}');
		if (bSelect) select(this, span);
		return span.text.substring(1, span.text.length - 1);
	};
	editor.InsertUnsubscribeLink = function (text) {
		this.insertHtml('<a href="mailto:?subject=Unsubscribe">' + text + '</a>');
	};
	editor.CreateLinkEnabled = function () {
		return !this.textArea.readOnly;
	};
	editor.CreateLink = function () { popup(this, 'ftb.link.aspx', 450, 350); };
	editor.InsertImage = function () { popup(this, 'ftb.image.aspx', 450, 500); };
	editor.InsertTable = function () { popup(this, 'ftb.table.aspx', 400, 300); };
})(FTB_FreeTextBox.prototype);
