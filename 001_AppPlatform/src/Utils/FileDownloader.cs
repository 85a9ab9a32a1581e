/*
 * Downloads URLs into per-type cache folders and returns the local file path, or null when the URL
 * is invalid, the server refuses, or the attempt is canceled. DownloadFile and
 * DownloadFileCollection pass each URL through DownloadFileHandler, which answers from disk when
 * the file already exists and otherwise enqueues a job. ProcessQueue then starts queued jobs on
 * the thread pool while the active-job counter allows, and each finished job calls ProcessQueue
 * again. The Files dictionary, keyed by URL, holds per-file progress that the progress handler
 * raises and the collection timer averages. LoadCachedFiles creates the folders the jobs write
 * into and clears them on its schedule.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using App.Platform.Database;
using App.Platform.Ioc;
using App.Platform.Services.PreferenceService;
using Xamarin.Essentials;
using ModernHttpClient;
using System.Threading;
using System.IO;
using System.Security.Cryptography;

namespace App.Platform.Utils
{
    /// <summary>
    /// Wraps a System.Threading.Timer so it can be stopped and restarted even after it has been
    /// disposed, by building a fresh Timer on the same callback.
    /// </summary>
    public class MasterTimer
    {

        public string Id { get; }
        private Timer _timer;
        private bool _isDisposed;
        private TimerCallback _callback;

        /// <summary>
        /// Starts ticking at once: the first call comes after dueTime milliseconds, then every
        /// period milliseconds, with null as the callback state.
        /// </summary>
        public MasterTimer(TimerCallback callback, long dueTime, long period)
        {
            _callback = callback;
            _timer = new Timer(_callback, null, dueTime, period);
        }

        /// <summary>
        /// Creates the timer idle (both times infinite) and passes id as the callback state;
        /// nothing fires until Change is called.
        /// </summary>
        public MasterTimer(TimerCallback callback, string id = null)
        {   
            _callback = callback;
            Id = id;
            _timer = new Timer(callback, id, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// After Dispose, this builds a new Timer instead of calling Change on the disposed one;
        /// the rebuilt timer gets null as its state, not Id.
        /// </summary>
        public void Change(long dueTime, long period = Timeout.Infinite)
        {
            try
            {
                if (_isDisposed)
                {
                    // A new Timer starts on its own, so no separate Change call is needed here.
                    _timer = new Timer(_callback, null, dueTime, period);
                    _isDisposed = false;
                }
                else
                {
                    _timer?.Change(dueTime, period);
                }
            }
            catch(ObjectDisposedException)
            {
                // Timer.Change throws ObjectDisposedException when the timer was disposed
                // elsewhere; setting the flag makes the recursive call take the rebuild branch, so
                // the recursion stops after one level.
                _isDisposed = true;
                Change(dueTime, period);
            }
        }

        /// <summary>
        /// Does nothing once disposed, since a disposed timer no longer fires.
        /// </summary>
        public void Stop()
        {
            if (!_isDisposed)
            {
                try
                {
                    _timer?.Change(Timeout.Infinite, Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {
                    // Leaves behind a rebuilt but idle timer, because both times passed to Change
                    // are infinite.
                    _isDisposed = true;
                    Change(Timeout.Infinite, Timeout.Infinite);
                }
            }
        }
        
        /// <summary>
        /// Sets the flag before disposing, so a later Change recreates the timer rather than
        /// touching the disposed instance.
        /// </summary>
        public void Dispose()
        {
            _isDisposed = true;
            _timer?.Dispose();
        }
    }

    [Provides(typeof(FileDownloader), Singleton = true)]
    public class FileDownloader
    {
        private const int MAX_CONCURRENT_FILE_DOWNLOADS = 3;
        /// <summary>
        /// Shared by every download job, CheckCachedVersionOfFile and the collection progress
        /// poller; an entry's Progress goes from 0 to 1.0 and is read while the job writes it.
        /// </summary>
        private ConcurrentDictionary<string, DownloadedFile> Files {get;  } = new ConcurrentDictionary<string, DownloadedFile>();
        /// <summary>
        /// Changed only through Interlocked; ProcessQueue reads it to decide whether to start
        /// another job.
        /// </summary>
        private int _activeThreadsCounts = 0;
        private readonly string FOLDER_VIDEOS = System.IO.Path.Combine(FileSystem.CacheDirectory, "videos");
        private readonly string FOLDER_IMAGES = System.IO.Path.Combine(FileSystem.CacheDirectory, "images");
        private readonly string FOLDER_AUDIO = System.IO.Path.Combine(FileSystem.CacheDirectory, "audio");
        private readonly string FOLDER_FILES = System.IO.Path.Combine(FileSystem.CacheDirectory, "files");
        /// <summary>
        /// Each entry is a whole download job built by DownloadFileHandler; jobs stay here until
        /// ProcessQueue dequeues them.
        /// </summary>
        private readonly ConcurrentQueue<Func<Task>> _queue = new ConcurrentQueue<Func<Task>>();
        /// <summary>
        /// Guarded by the lock on _queue; while true, a concurrent ProcessQueue call returns at
        /// once instead of starting jobs.
        /// </summary>
        private bool _isRunning;
        private readonly NativeMessageHandler _httpHandler;
        private readonly HttpClient _httpClient;
        private string _authTokenKey;
        private string _authTokenValue;

        public FileDownloader()
        {
            _httpHandler = new NativeMessageHandler();
            _httpClient = new HttpClient(_httpHandler);
        }

        public void SetAuthToken(string key, string value)
        {
            _authTokenKey = key;
            _authTokenValue = value;
        }

        /// <summary>
        /// Drains the queue under a lock, starting each job without awaiting it; it stops early
        /// when the active counter is above MAX_CONCURRENT_FILE_DOWNLOADS and leaves the rest for
        /// the next call.
        /// </summary>
        private void ProcessQueue()
        {
            lock (_queue)
            {
                if(_isRunning) return;
                while(!_queue.IsEmpty)
                {
                    // The check runs before the increment, so with the counter at 3 one more job
                    // still starts and the counter reaches 4; the next pass then stops.
                    if (_activeThreadsCounts > MAX_CONCURRENT_FILE_DOWNLOADS)
                    {
                        _isRunning = false;
                        return;
                    }
                    if (!_queue.TryDequeue(out Func<Task> func)) break;
                    _isRunning = true;
                    // Incremented before the job starts, so the next loop pass already counts it.
                    Interlocked.Increment(ref _activeThreadsCounts);
                    Task.Run(async () =>
                    {
                        await func();
                        Interlocked.Decrement(ref _activeThreadsCounts);
                        // Re-entering after each job is what resumes a queue that was left waiting
                        // on the limit, and what picks up jobs the retry path re-enqueued.
                        ProcessQueue();
                    });
                }
                // Normally false here, since the loop only ends on an empty queue or a failed
                // dequeue.
                _isRunning = !_queue.IsEmpty;
            }
        }

        /// <summary>
        /// async void: callers cannot await it and learn of the end only through the final progress
        /// value of 1.0. Per-file callbacks are null; progress comes from polling Files instead.
        /// </summary>
        public async void DownloadFileCollection(IList<string> urls, Action<double> progressCallbacks = null, CancellationTokenSource cts = null)
        {
            List<TaskCompletionSource<string>> tcsList = new List<TaskCompletionSource<string>>();
            foreach (string url in urls)
            {
                TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
                tcsList.Add(tcs);
                DownloadFileHandler(tcs, url, null, cts);
            }
            double lastProgress = 0.0;
            progressCallbacks?.Invoke(lastProgress);
            // Polls every 200 ms from the start. Files with no entry yet count as 0, so the
            // average rises as jobs register and report.
            MasterTimer timer = new MasterTimer((t) =>
            {
                double progress = 0.0f;
                foreach (string url in urls)
                {
                    Files.TryGetValue(url, out DownloadedFile file);
                    progress += file?.Progress ?? 0.0;
                }   
                // Example with four URLs at 1.0, 0.5, 0 and 0: 1.5 / 4 = 0.375. An empty list
                // gives 0/0 = NaN, which fails the next comparison, so nothing is reported.
                progress = progress / urls.Count;     
                // Only reports a rise of more than one percentage point, which limits how often
                // the callback fires; drops are never reported.
                if(progress - lastProgress > 0.01)
                {
                    lastProgress = progress;
                    progressCallbacks?.Invoke(progress);
                }
            }, 0, 200);    
            // The jobs are already queued but not started until ProcessQueue runs after this
            // delay.
            await Task.Delay(500);    
            ProcessQueue();
            foreach (TaskCompletionSource<string> tcs in tcsList)
            {
                await tcs.Task;
            }
            // Sent even when files failed or were canceled, because every task completes with a
            // path or null rather than faulting.
            progressCallbacks?.Invoke(1d);
            timer.Dispose();
        }

        public async Task<string> DownloadFile(string url, Action<double> progressCallback = null, CancellationTokenSource cts = null)
        {
            TaskCompletionSource<string> tcs = new TaskCompletionSource<string>();
            DownloadFileHandler(tcs, url, progressCallback, cts);
            ProcessQueue();
            return await tcs.Task;
        }

        /// <summary>
        /// Never faults tcs: every outcome ends in TrySetResult with a path or null. The job it
        /// enqueues only runs once ProcessQueue dequeues it.
        /// </summary>
        private void DownloadFileHandler(TaskCompletionSource<string> tcs, string url, Action<double> progressCallback = null, CancellationTokenSource cts = null)
        {
            // A relative or malformed URL resolves to null at once without touching the queue.
            if (string.IsNullOrEmpty(url) || !Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                tcs.TrySetResult(null);
                return;
            }
            string path = CheckCachedVersionOfFile(url);
            if (!string.IsNullOrEmpty(path))
            {
                tcs.TrySetResult(path);
                return;
            }
            _queue.Enqueue(async () =>
            {
                // Checked again when the job runs, because an earlier queued job for the same URL
                // may have written the file in the meantime.
                path = CheckCachedVersionOfFile(url);
                if (!string.IsNullOrEmpty(path))
                {
                    tcs.TrySetResult(path);
                    return;
                }
                try
                {
                    string localPath = GetLocalPathByUrl(url);
                    DownloadedFile downloadedFile = new DownloadedFile()
                    {
                        Url = url,
                        Path = localPath,
                    };
                    // We set the file here to prevent multiple downloads of the file
                    // When the file is done downloading it will be emplaced with the correct value
                    Files.TryAdd(url, downloadedFile);
                    if (cts == null)
                    {
                        // Automatic timeout
                        cts = new CancellationTokenSource(TimeSpan.FromMinutes(2));
                    }
                    var request = new HttpRequestMessage(HttpMethod.Get, url);
                    if(_authTokenKey != null && _authTokenValue != null)
                    {
                        request.Headers.Add(_authTokenKey, _authTokenValue);
                    }
                    // The lock serializes registrations on the one NativeMessageHandler shared by
                    // all jobs.
                    lock(this)
                    {   
                        _httpHandler.RegisterForProgress(request, delegate (long bytes, long totalBytes, long expected)
                        {
                            ProgressHandler(totalBytes, expected, downloadedFile, progressCallback);
                        });
                    }
                    HttpResponseMessage response = await _httpClient.SendAsync(request, cts.Token).ConfigureAwait(false);
                    // A non-success status is not retried; it ends in the else branch with a null
                    // result.
                    if (response.IsSuccessStatusCode && !cts.IsCancellationRequested)
                    {
                        Stream input = await response.Content.ReadAsStreamAsync();
                        // Writing to a uniquely named temp file keeps partial data off the final
                        // path, since CheckCachedVersionOfFile treats any existing file there as
                        // complete.
                        string tempPath = downloadedFile.Path + "." + Guid.NewGuid().ToString("N") + ".tmp";
                        // Bytes go straight to BaseStream, so no text encoding is applied. The
                        // using block closes the file before the move below.
                        await using (var outputWriter = new StreamWriter(tempPath))
                        {
                            byte[] data = new byte[8192];
                            int size;
                            while ((size = await input.ReadAsync(data, 0, data.Length, cts.Token)) > 0)
                            {
                                await outputWriter.BaseStream.WriteAsync(data, 0, size, cts.Token);
                            }
                        }
                        // Overwrites any file already at the path, so two jobs finishing for one
                        // URL both succeed.
                        File.Move(tempPath, downloadedFile.Path, true);
                        downloadedFile.Progress = 1.0f;
                        tcs.TrySetResult(downloadedFile.Path);
                    }
                    else
                    {
                        // Marked complete so the collection average still reaches 1.0 when a file
                        // fails.
                        downloadedFile.Progress = 1.0f;
                        tcs.TrySetResult(null);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Canceled
                    tcs.TrySetResult(null);
                }
                catch (Exception)
                {
                    // Retry
                    // Retries until the token is canceled: the caller's, or the automatic
                    // two-minute timeout
                    if(cts?.IsCancellationRequested != true)
                    {
                        // The retry goes through the handler again, so a file cached in the
                        // meantime resolves at once. It passes the same token and progress
                        // callback, so all the retries share the first attempt's timeout.
                        DownloadFileHandler(tcs, url, progressCallback, cts);
                    }
                    else
                    {
                        tcs.TrySetResult(null);
                    }
                }
            });
        }

        /// <summary>
        /// Copies synchronously in 8192-byte chunks until Read returns 0, leaving both streams open
        /// and at their end.
        /// </summary>
        public void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[8192];
            int bytesRead;
            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }

        private string ComputeInternalFileName(string url)
        {
            return url.Replace(':', '_').Replace('/', '_');
        }

        /// <summary>
        /// Treats existence on disk as the only sign of a finished download. A found file is
        /// registered with Progress 1.0 if untracked; a missing file drops any entry for the URL
        /// and yields null.
        /// </summary>
        public string CheckCachedVersionOfFile(string url)
        {
            string localPath = GetLocalPathByUrl(url);
            if (File.Exists(localPath))
            {
                if(!Files.ContainsKey(url))
                {    
                    DownloadedFile downloadedFile = new DownloadedFile()
                    {
                        Url = url,
                        Path = localPath,
                        Progress = 1.0f
                    };
                    Files[url] = downloadedFile;
                }
            }
            else
            {
                if(Files.ContainsKey(url))
                {
                    Files.TryRemove(url, out DownloadedFile _);
                }
                localPath = null;
            }
            return localPath;
        }

        /// <summary>
        /// The handler passes the running byte total. Unknown length (expected 0 or less) leaves
        /// progress unchanged.
        /// </summary>
        private void ProgressHandler(long totalBytes, long totalBytesExpected, DownloadedFile downloadedFile, Action<double> progressCallback)
        {
            if (totalBytesExpected > 0)
            {
                // Example: 300 of 1200 bytes gives 0.25. Math.Max keeps the value from going down.
                downloadedFile.Progress = Math.Max(downloadedFile.Progress, totalBytes /(double)totalBytesExpected);
                progressCallback?.Invoke(downloadedFile.Progress);
            }
        }

        /// <summary>
        /// The path depends only on the URL, so the same URL always maps to the same file. The name
        /// is a CryptoHelper MD5 hash of the flattened URL plus its extension.
        /// </summary>
        public string GetLocalPathByUrl(string url)
        {
            string fileName = ComputeInternalFileName(url);
            string fileExtension = Path.GetExtension(fileName);
            string hashedFileName = CryptoHelper.GetHash<MD5>(fileName) + fileExtension;
            string localPath;
            // The match is case-sensitive, so ".PNG" or ".JPG" falls to the files folder.
            switch (fileExtension)
            {
                case ".png":
                    localPath = Path.Combine(FOLDER_IMAGES, hashedFileName);
                    break;
                case ".jpg":
                    localPath = Path.Combine(FOLDER_IMAGES, hashedFileName);
                    break;
                case ".jpeg":
                    localPath = Path.Combine(FOLDER_IMAGES, hashedFileName);
                    break;
                case ".mp4":
                    localPath = Path.Combine(FOLDER_VIDEOS, hashedFileName);
                    break;
                case ".wav":
                    localPath = Path.Combine(FOLDER_AUDIO, hashedFileName);
                    break;
                case ".mp3":
                    localPath = Path.Combine(FOLDER_AUDIO, hashedFileName);
                    break;
                default:
                    localPath = Path.Combine(FOLDER_FILES, hashedFileName);
                    break;
            };
            return localPath;
        }

        /// <summary>
        /// Runs in the background and returns at once. Download jobs write into these folders, and
        /// StreamWriter throws on a missing folder, so this must have run first or downloads fail
        /// and retry until their timeout.
        /// </summary>
        public void LoadCachedFiles(bool forceClearCache = false)
        {
            Task.Run(() =>
            {
                var preferences = Resolver.Resolve<IPreferencesService>();
                DateTime? lastCacheTime = preferences.Get<DateTime?>(AppPrefs.LAST_CACHED_TIME, null);
                if (!lastCacheTime.HasValue)
                {
                    lastCacheTime = DateTime.UtcNow;
                    preferences.Save(AppPrefs.LAST_CACHED_TIME, lastCacheTime);
                }
                // Clear the cache every 14 days
                var shouldClearCache = (DateTime.UtcNow - lastCacheTime) > TimeSpan.FromDays(14);
                // A forced clear also resets the stored timestamp below.
                shouldClearCache |= forceClearCache;
                // This should be short lived often, but keep this around for a while in case any other
                // old cached files are still floating around
                var skrCachePath = Path.Combine(Resolver.Resolve<IFileUtils>().CachePath, "files");

                var paths = new List<string> { FOLDER_FILES, FOLDER_VIDEOS, FOLDER_IMAGES, FOLDER_AUDIO };
                DirectoryInfo skrFileCacheDir = new DirectoryInfo(skrCachePath);
                if (skrFileCacheDir.Exists)
                {
                    Directory.Delete(skrCachePath, true);
                }
                foreach (var path in paths)
                {
                    DirectoryInfo d = new DirectoryInfo(path);
                    if (!d.Exists)
                    {
                        // A newly created folder is empty, so it is never cleared.
                        Directory.CreateDirectory(d.FullName);
                    }
                    else if (shouldClearCache)
                    {
                        foreach (var file in d.GetFiles())
                        {
                            file.Delete();
                        }
                        // Drops all progress entries, not only the ones for this folder.
                        Files.Clear();
                    }
                }

                // The timestamp is stored only after a clear, so the 14-day window counts from the
                // last clear, not from the last launch.
                if (shouldClearCache)
                {
                    preferences.Save(AppPrefs.LAST_CACHED_TIME, DateTime.UtcNow);
                }
            });
        }
    }
}
