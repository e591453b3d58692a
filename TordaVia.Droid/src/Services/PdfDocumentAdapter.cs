/*
 * Feeds an existing file on disk to the Android print framework, as LocalFileProvider.Print does
 * with a path. OnLayout describes the file by name with an unknown page count. OnWrite then copies
 * the file's bytes unchanged into the destination descriptor that the framework supplies.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Print;
using Java.IO;

namespace TordaVia.Droid.Services
{
    public class PdfDocumentAdapter : PrintDocumentAdapter
    {
        private Context context;
        private String pathName;

        public PdfDocumentAdapter(Context ctxt, String pathName)
        {
            context = ctxt;
            this.pathName = pathName;
        }
        public override void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal, PrintDocumentAdapter.LayoutResultCallback callback, Bundle extras)
        {
            if (cancellationSignal.IsCanceled)
            {
                callback.OnLayoutCancelled();
                return;
            }
            PrintDocumentInfo.Builder builder = new PrintDocumentInfo.Builder(new File(pathName).Name);
            // The page count is left unknown so the print system reads it from the file, and the
            // Build result here is discarded.
            builder.SetContentType(PrintContentType.Document).SetPageCount(PrintDocumentInfo.PageCountUnknown).Build();

            // The second argument reports a layout change whenever the new print attributes differ
            // from the old ones, which prompts a fresh write.
            callback.OnLayoutFinished(builder.Build(), !newAttributes.Equals(oldAttributes));
        }

        public override void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, PrintDocumentAdapter.WriteResultCallback callback)
        {

            InputStream input = null;
            OutputStream output = null;
            try
            {
                File fileDoc = new File(pathName);
                input = new FileInputStream(fileDoc);
                output = new FileOutputStream(destination.FileDescriptor);

                byte[] byteToRead = new byte[16384];
                int bytesread;
                // Java's Read returns -1 at end of stream, which ends the loop. The cancel signal
                // is checked after each read, so a cancel stops copying before the next chunk of
                // up to 16384 bytes is written.
                while ((bytesread = input.Read(byteToRead)) >= 0 && !cancellationSignal.IsCanceled)
                    output.Write(byteToRead, 0, bytesread);
                // A cancel noticed at any point, even after the last chunk, is reported as
                // cancelled. Otherwise the whole file is reported as all pages.
                if (cancellationSignal.IsCanceled)
                    callback.OnWriteCancelled();
                else
                    callback.OnWriteFinished(new PageRange[] { PageRange.AllPages });
            }
            catch (Exception e)
            {
                callback.OnWriteFailed(e.Message);
            }
            finally
            {
                // Both streams are closed whatever happened, and close errors are ignored.
                try
                {
                    input?.Close();
                    output?.Close();
                }
                catch (IOException e) { }

            }

        }
    }
}
