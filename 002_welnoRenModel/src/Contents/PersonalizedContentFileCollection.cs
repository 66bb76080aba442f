/*
 * Holds the files PersonalizedContent.GetFiles finds in a personalized content's folder.
 */
using System.Collections.Generic;

namespace welnoRen.Model.Contents
{
	public sealed class PersonalizedContentFileCollection : List<PersonalizedContentFile>
	{
	}
}
