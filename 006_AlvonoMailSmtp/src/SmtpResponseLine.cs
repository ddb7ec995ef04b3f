using System;

namespace Alvono.Mail.Smtp
{
	public class SmtpResponseLine
	{
		private const int CodeLength = 3;

		int			code;
		string		text;
		string[]	fields;
		string		value;

		public SmtpResponseLine(string value)
		{
			this.value	= value;
			// Throws if the line does not start with three digits; a bare code has no text.
			code		= int.Parse(value.Substring(0, CodeLength));
			text		= (value.Length > CodeLength) ? value.Substring(CodeLength + 1).Trim() : string.Empty;
			// Fields split on single spaces, so the first field is the keyword and the rest are
			// its arguments.
			fields		= text.Split(' ');
		}

		public override string ToString()
		{
			return (value);
		}

		public bool		IsOK		{get {return Code < 400;}}
		public int		Code		{get {return code;}}
		public string	Text		{get {return text;}}
		public string[]	Fields		{get {return fields;}}
	}
}
