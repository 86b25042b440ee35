/*
 * Exception subclass that adds no members; its three constructors pass the message and the inner
 * exception straight to Exception.
 */
using System;

namespace MobileAlert.CategorySet.Exceptions
{
	public class GetCategoriesMetadataFailedException : Exception
	{
		public GetCategoriesMetadataFailedException() { }
		public GetCategoriesMetadataFailedException(string message) : base(message) { }
		public GetCategoriesMetadataFailedException(string message, Exception innerException) : 
			base(message, innerException) { }
	}
}
