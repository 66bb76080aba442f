/*
 * These tests check in memory how a ContentCollection chooses the message body and the alternate
 * body from content types, and how MoveDown reorders contents.
 */
using welnoRen.Model;
using welnoRen.Model.Contents;
using Xunit;

namespace welnoRen.Tests
{
    public class ContentTests
    {
        private static FileContent File(string name, string contentType, bool body, int index)
        {
            FileContent content = new FileContent();
            content.Name = name;
            content.ContentType = contentType;
            content.MessageBody = body;
            content.Index = index;
            return content;
        }

        [Fact]
        public void AnHtmlBodyIsTheMessageAndATextBodyItsAlternative()
        {
            ContentCollection contents = new ContentCollection();
            FileContent text = File("Text", "text/plain", true, 0);
            FileContent html = File("Html", "text/html; charset=utf-8", true, 1);
            contents.Add(text);
            contents.Add(html);

            // The HTML content becomes the message body even though the text one was added first
            // with index 0, and the text body becomes its alternative.
            Assert.Same(html, contents.GetMessageBody());
            Assert.Same(text, contents.GetAlternateMessageBody());
            Assert.True(html.IsMessageBodyCapable && html.IsSavable);
            Assert.False(text.IsMessageBodyCapable);
            // An image content cannot be saved as text, while text/html with a charset parameter
            // can.
            Assert.False(File("Logo", "image/png", false, 2).IsSavable);
        }

        [Fact]
        public void MovingAContentDownSwapsItWithTheNext()
        {
            ContentCollection contents = new ContentCollection();
            contents.Add(File("a", "application/pdf", false, 0));
            contents.Add(File("b", "application/pdf", false, 1));
            contents.Add(File("c", "application/pdf", false, 2));

            // MoveDown(0) swaps the first content with the second; the third stays where it is.
            contents.MoveDown(0);

            Assert.Equal("b", contents[0].Name);
            Assert.Equal("a", contents[1].Name);
            Assert.Equal("c", contents[2].Name);
        }
    }
}
