' The global script every new mailing starts with: VBScript run before each message is
' rendered (this engine stand-in does not run scripts).
