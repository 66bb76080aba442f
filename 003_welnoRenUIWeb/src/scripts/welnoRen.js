// The page scripts that the server code of welnoRen calls by name (Common.SetJavascriptAlert).

// True when the control's value matches the pattern, or is empty and not required; otherwise shows
// the message, puts the focus on the control and answers false.
function throwAlert(control, message, pattern, required) {
    var value = control ? control.value : "";
    if ((value.length == 0 && !required) || pattern.test(value))
        return true;
    alert(message);
    if (control)
        control.focus();
    return false;
}
