using System;
using System.IO;
using System.Text;

namespace welnoRen.Model
{
    /// <summary>
    /// Convenient class to write a Csv file.
    /// </summary>
    public sealed class CsvWriter : StreamWriter
    {
        /// <summary>
        /// The separator defaults to a comma in every constructor that does not take one.
        /// </summary>
        private char _separator;

        /// <summary>
        /// Builds a new instance of welnoRen.Model.CsvWriter without appending existing file.
        /// </summary>
        /// <param name="filename"></param>
        public CsvWriter(string filename)
            :this(filename, ',', false)
        { 
        }

        /// <summary>
        /// Builds a new instance of welnoRen.Model.CsvWriter by appending or not existing file.
        /// </summary>
        /// <param name="filename">Cannot be empty or null.</param>
        /// <param name="append">True to append existing file, false to overwrite it.</param>
        public CsvWriter(string filename, bool append)
            :this(filename, ',', append)
        { 
        }

        /// <summary>
        /// Builds a new instance of welnoRen.Model.CsvWriter by appending or not existing file, using supplied encoding.
        /// </summary>
        /// <param name="filename">Cannot be empty or null.</param>
        /// <param name="enc"></param>
        /// <param name="append">True to append existing file, false to overwrite it.</param>
        public CsvWriter(string filename, Encoding enc, bool append)
            : this(filename, enc, ',', append)
        { 
        }

        /// <summary>
        /// Builds a new instance of welnoRen.Model.CsvWriter with.
        /// </summary>
        /// <param name="filename">Cannot be empty or null.</param>
        /// <param name="separator">Separator to use.</param>
        /// <param name="append">True to append existing file, false to overwrite it.</param>
        public CsvWriter(string filename, char separator, bool append)
            :base(filename, append)
        {
            // Without an explicit encoding, StreamWriter writes UTF-8 without a byte order mark.
            _separator = separator;
        }

        /// <summary>
        /// Builds a new instance of welnoRen.Model.CsvWriter by appending or not existing file, using supplied encoding.
        /// </summary>
        /// <param name="filename">Cannot be empty or null.</param>
        /// <param name="separator">Separator to use.</param>
        /// <param name="append">True to append existing file, false to overwrite it.</param>
        public CsvWriter(string filename, Encoding enc, char separator, bool append)
            : base(filename, append, enc)
        {
            _separator = separator;
        }

        /// <summary>
        /// Builds a new instance of welnoRen.Model.CsvWriter on the specified stream.
        /// </summary>
        /// <param name="s"></param>
        public CsvWriter(Stream s)
            : this(s, ',')
        {        
        }

        /// <summary>
        /// Builds a new instance of welnoRen.Model.CsvWriter on the specified stream, with supplied separator.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="separator"></param>
        public CsvWriter(Stream s, char separator)
            :base(s)
        {
            // Disposing this writer also closes the supplied stream.
            _separator = separator;        
        }

        /// <summary>
        /// Builds a new instance of welnoRen.Model.CsvWriter on the specified stream, with supplied encoding and separator.
        /// </summary>
        /// <param name="s"></param>
        public CsvWriter(Stream s, Encoding enc, char separator)
            : base(s, enc)
        {
            _separator = separator;
        }

        /// <summary>
        /// Gets or sets the separator used to write csv files.
        /// </summary>
        public char Separator
        {
            get { return _separator; }
            // A change applies only to fields written afterwards. Changing it within a row mixes
            // separators in that row.
            set { _separator = value; }
        }

        /// <summary>
        /// Writes selected fields into this stream.
        /// </summary>
        /// <param name="content"></param>
        public void WriteFields(params object[] content)
        {
            // A null field becomes empty. Calling with no arguments writes just a line break.
            for (int i = 0; i < content.Length; i++)
            {
                string text = content[i] != null ? content[i].ToString() : "";
                // A field containing the separator, a double quote or a line break is quoted, and inner quotes
                // are doubled. Example: He said "hi", ok becomes "He said ""hi"", ok".
                if (text.IndexOfAny(new char[]{Separator, '"', '\r', '\n'}) >= 0)
                    text = "\"" + text.Replace("\"", "\"\"") + "\"";
                this.Write(text);
                // Separators go only between fields, with no trailing one.
                if (i < content.Length-1)
                    this.Write(_separator);
            }
            // StreamWriter's NewLine, which defaults to Environment.NewLine.
            this.Write(this.NewLine);
        }
    }
}
