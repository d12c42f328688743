// Stand-in for the phone platform's services under Xamarin.Forms: a single-threaded main loop for
// BeginInvokeOnMainThread and the app's awaits, timers, and the system resources Application asks for.
using System.Collections.Concurrent;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace LorlaLia.PhoneHost
{
    /// <summary>
    /// The main thread: runs posted work one piece at a time. An exception that escapes the app's
    /// code is handed to Crashed and the loop goes on.
    /// </summary>
    public class MainLoop : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;

        public MainLoop(Action<Exception> crashed)
        {
            _thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (Action action in _queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        crashed(ex);
                    }
                }
            }) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == _thread;

        public void Enqueue(Action action) => _queue.Add(action);

        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return true; });

        public T Invoke<T>(Func<T> func)
        {
            if (IsMainThread)
            {
                return func();
            }
            var done = new TaskCompletionSource<T>();
            Enqueue(() =>
            {
                try
                {
                    done.SetResult(func());
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            });
            return done.Task.GetAwaiter().GetResult();
        }
    }

    public class PlatformServices : IPlatformServices
    {
        private readonly MainLoop _mainLoop;

        public PlatformServices(MainLoop mainLoop)
        {
            _mainLoop = mainLoop;
        }

        public bool IsInvokeRequired => !_mainLoop.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here, whatever theme the system asks for.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _mainLoop.Enqueue(action);

        public Ticker CreateTicker() => new LoopTicker(_mainLoop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(input)));

        /// <summary>
        /// Returns the same SHA-256 hex as GetHash here, not an MD5 hash as the platform does.
        /// </summary>
        public string GetMD5Hash(string input) => GetHash(input);

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 12,
            NamedSize.Large => 20,
            NamedSize.Title => 24,
            _ => 14
        };

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var client = new HttpClient();
            return await client.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        /// <summary>
        /// Does nothing here, while the platform opens the URI in an outside app.
        /// </summary>
        public void OpenUriAction(Uri uri)
        {
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _mainLoop.Enqueue(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }

        /// <summary>
        /// Does nothing here; on the platform this ends the app.
        /// </summary>
        public void QuitApplication()
        {
        }

        /// <summary>
        /// Every view measures 100 by 20 here, whatever the constraints, while the platform
        /// measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
    }

    public class LoopTicker : Ticker
    {
        private readonly MainLoop _mainLoop;
        private Timer _timer;

        public LoopTicker(MainLoop mainLoop)
        {
            _mainLoop = mainLoop;
        }

        protected override void EnableTimer() =>
            _timer = new Timer(_ => _mainLoop.Enqueue(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer() => _timer?.Dispose();
    }

    /// <summary>
    /// The app's own storage, where Xamarin.Forms keeps its image cache: a folder under the temp folder.
    /// </summary>
    public class AppStorage : IIsolatedStorageFile
    {
        private static readonly string Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lorlalia-store")).FullName;

        private static string Full(string path) => Path.Combine(Root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }

    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// Gives an empty dictionary, without the Device.Styles entries that Xamarin.Forms supplies
        /// on the platform.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
