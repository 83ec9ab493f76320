// Stand-in for Tavis.UriTemplates: RFC 6570 expansion of the forms the API clients use ({var}, {?a,b}, {&a}).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Tavis.UriTemplates
{
	public class UriTemplate
	{
		readonly string template;
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public UriTemplate(string template)
		{
			this.template = template;
		}

		public void SetParameter(string name, object value)
		{
			parameters[name] = value;
		}

		public void SetParameter(string name, string value)
		{
			parameters[name] = value;
		}

		public string Resolve()
		{
			var result = new StringBuilder();
			var pos = 0;
			while (pos < template.Length)
			{
				var open = template.IndexOf('{', pos);
				if (open < 0)
				{
					result.Append(template, pos, template.Length - pos);
					break;
				}
				var close = template.IndexOf('}', open);
				if (close < 0)
					throw new FormatException("Unclosed expression in URI template: " + template);
				result.Append(template, pos, open - pos);
				result.Append(Expand(template.Substring(open + 1, close - open - 1)));
				pos = close + 1;
			}
			return result.ToString();
		}

		// "{a,b}" gives "1,2"; "{?a,b}" gives "?a=1&b=2"; "{&a}" gives "&a=1". Unset or null values are left out.
		string Expand(string expression)
		{
			var op = expression.Length > 0 ? expression[0] : '\0';
			if (op != '?' && op != '&')
			{
				// Tavis.UriTemplates also expands the +, #, ., / and ; operators, but this stub
				// throws NotSupportedException for them.
				if ("+#./;=,!@|".IndexOf(op) >= 0)
					throw new NotSupportedException("URI template operator not supported: " + op);
				op = '\0';
			}
			var names = (op == '\0' ? expression : expression.Substring(1)).Split(',');
			var parts = new List<string>();
			foreach (var name in names)
			{
				if (!parameters.TryGetValue(name, out var value) || value == null)
					continue;
				// A list or dictionary value becomes its ToString text here, and {a*} or {a:3} are
				// treated as unknown names and dropped, unlike Tavis.UriTemplates, which expands
				// them.
				var text = Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture));
				parts.Add(op == '\0' ? text : name + "=" + text);
			}
			if (parts.Count == 0)
				return "";
			return op == '\0' ? string.Join(",", parts) : op + string.Join("&", parts);
		}
	}

	public static class UriTemplateExtensions
	{
		/// <summary>Each public property of the object becomes a parameter of the same name.</summary>
		public static UriTemplate AddParameters(this UriTemplate template, object parametersObject)
		{
			if (parametersObject != null)
				foreach (var property in parametersObject.GetType().GetProperties())
					template.SetParameter(property.Name, property.GetValue(parametersObject));
			return template;
		}
	}
}
