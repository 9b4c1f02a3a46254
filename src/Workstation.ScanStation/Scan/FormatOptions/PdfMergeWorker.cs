/*
 * Merges scanned images into one PDF on a background worker. PdfMergeArgs carries the input files
 * and the destination path. The worker reports two progress steps around merging into the temp
 * folder and then moving the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.FormLibrary;

#region Worker Classes

namespace PdfMergeModels
{
	internal class PdfMergeArgs : EventArgs
	{
		public IList<string> InputFiles;
		public string OutputPath;
	}
}

namespace PdfMergeWorkers
{
	internal class PdfMergeWorker : AsyncWorker<PdfMergeModels.PdfMergeArgs, bool>
	{
		protected override bool _Run(PdfMergeModels.PdfMergeArgs args)
		{
			OnWorkerProgress(1, 2, "Create merged PDF...");
			string path = PELDEBEX.Library.Image.ImageUtils.MergeToPdf(args.InputFiles, PELDEBEX.Client.Global.Global.TempPath);

			OnWorkerProgress(2, 2, LanguageService.GetString("Client.ScanFrm.WorkerPhase.Saving"));
			// File.Move throws if OutputPath already exists, and the merged file then stays in the
			// temp folder.
			File.Move(path, args.OutputPath);
			return true;
		}
	}
}
#endregion
