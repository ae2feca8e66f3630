/*
 * Plain record of a copied file: its path, its destination path, and three timestamps held boxed.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace ImporterWrapper
{
	public class CopyFileInfo
	{
		public string filePath;
		public ValueType fileCreateTime;
		public ValueType lastModifyTime;
		public ValueType lastAccessTime;
		public string destPath;
	}
}
