// Stand-in for iOS: the attributes that bind classes, outlets and actions to Objective-C names and nibs.
using System;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, bool isWrapper) { Name = name; IsWrapper = isWrapper; }

		public string Name { get; set; }
		public bool IsWrapper { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class OutletAttribute : Attribute
	{
		public OutletAttribute() { }
		public OutletAttribute(string name) { Name = name; }

		public string Name { get; set; }
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute(string selector) { Selector = selector; }

		public string Selector { get; set; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ActionAttribute : ExportAttribute
	{
		public ActionAttribute(string selector) : base(selector) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ModelAttribute : Attribute
	{
	}
}
