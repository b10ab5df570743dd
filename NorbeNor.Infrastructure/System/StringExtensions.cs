/*
 * Inserts an underscore before each capital that follows a word character, then lowercases the
 * result, so FileImportId becomes file_import_id.
 */
using System.Text.RegularExpressions;

namespace System;

public static partial class StringExtensions
{
	public static string ToSnakeCase(this string input) => SnakeCaseRegex().Replace(input, "$1_$2").ToLower();
	[GeneratedRegex("(\\w)([A-Z])")]
	private static partial Regex SnakeCaseRegex();
}
