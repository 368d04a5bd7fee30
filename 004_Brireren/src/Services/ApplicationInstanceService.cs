/*
 * Lets the first running copy of the application receive text commands from later launches over
 * named pipes and hand each one to the command service. A named system semaphore, created only
 * when the name service supplies a fallback name, lets callers serialize instances through Lock
 * and Unlock. The set of open pipes follows the name service: RefreshServerAsync is queued once on
 * a ShellActivatedActionQueue and runs again whenever the names are updated, closing pipes whose
 * names disappeared and opening new ones. Each open pipe has a background thread looping on a
 * blocking server stream; closing a pipe clears a flag on its PipeInfo, connects as a client to
 * wake that thread, then waits on the PipeInfo's completion source.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Pipes;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Collections;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Threading;

    public class ApplicationInstanceService : IApplicationInstanceService
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ApplicationInstanceService));

        private readonly IApplicationInstanceCommandService _applicationInstanceCommandService;
        private readonly IApplicationInstanceNameService _applicationInstanceNameService;
        /// <summary>
        /// Named system semaphore with a single slot, shared by every process that uses the same
        /// fallback name; it stays null when there is no fallback name, and then Lock and Unlock do
        /// nothing.
        /// </summary>
        private readonly Semaphore _applicationInstanceSemaphore;
        /// <summary>
        /// Serializes whole refreshes so two overlapping name updates can't close or open the same
        /// pipes at once; unlike a lock statement, it allows awaits inside.
        /// </summary>
        private readonly AsyncLock _asyncLocker = new AsyncLock();

        /// <summary>
        /// Records whether this instance holds the semaphore, so Unlock releases only what Lock
        /// took and a second Unlock can't push the count past its maximum of one.
        /// </summary>
        private bool _isLocked;

        /// <summary>
        /// Guards _pipes, which the refresh, open and close paths all read or change.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// Open pipes keyed by pipe name; an entry is added before its listener thread starts and
        /// removed only after closing has finished.
        /// </summary>
        private readonly Dictionary<string, PipeInfo> _pipes = new Dictionary<string, PipeInfo>();
        #endregion

        #region Constructors
        public ApplicationInstanceService(IApplicationInstanceNameService applicationInstanceNameService,
            IApplicationInstanceCommandService applicationInstanceCommandService, ITypeFactory typeFactory)
        {
            Argument.IsNotNull(() => applicationInstanceNameService);
            Argument.IsNotNull(() => applicationInstanceCommandService);
            Argument.IsNotNull(() => typeFactory);

            _applicationInstanceNameService = applicationInstanceNameService;
            _applicationInstanceCommandService = applicationInstanceCommandService;

            var fallbackName = _applicationInstanceNameService.GetFallbackName();
            if (!string.IsNullOrWhiteSpace(fallbackName))
            {
                // Initial and maximum count of one: the first WaitOne in any process takes the
                // slot and every other caller blocks until it is released.
                _applicationInstanceSemaphore = new Semaphore(1, 1, fallbackName);
            }

            var shellActivatedActionQueue = typeFactory.CreateInstance<ShellActivatedActionQueue>();
            shellActivatedActionQueue.EnqueueAction(async () =>
            {
                await RefreshServerAsync().ConfigureAwait(false);
            });

            // Later name changes trigger a full refresh; RefreshServerAsync logs its own failures,
            // so they don't escape this handler.
            _applicationInstanceNameService.UpdatedAsync += OnApplicationInstanceNameServiceUpdatedAsync;
        }
        #endregion

        #region Methods
        public void Lock()
        {
            if (_applicationInstanceSemaphore is not null)
            {
                // Blocks with no timeout until the slot is free.
                _applicationInstanceSemaphore.WaitOne();
                _isLocked = true;
            }
        }

        public void Unlock()
        {
            if (_applicationInstanceSemaphore is not null && _isLocked)
            {
                _applicationInstanceSemaphore.Release(1);
                _isLocked = false;
            }
        }

        private async Task OnApplicationInstanceNameServiceUpdatedAsync(object sender, EventArgs e)
        {
            Log.Debug("Application instance names have been updated, refreshing server");

            await RefreshServerAsync();
        }

        private async Task RefreshServerAsync()
        {
            try
            {
                using (await _asyncLocker.LockAsync())
                {
                    Log.Debug("Refreshing application instance server");

                    // When the name service is disabled the list is empty, so the diff below
                    // closes every open pipe and opens none.
                    var names = _applicationInstanceNameService.IsEnabled
                        ? _applicationInstanceNameService.GetNames().ToArray()
                        : ArrayShim.Empty<string>();

                    string[] pipesToOpen;
                    string[] pipesToClose;

                    lock (_lockObject)
                    {
                        // Diffs the wanted names against the open pipes: with open {A, B} and
                        // names {B, C}, A is closed, C is opened and B keeps running. Both lists
                        // are copied to arrays under the lock so the awaits below work on a
                        // snapshot.
                        pipesToClose = (
                                from activePipe in _pipes where !names.Contains(activePipe.Key) select activePipe.Key)
                            .ToArray();

                        pipesToOpen = (from name in names where !_pipes.ContainsKey(name) select name).ToArray();
                    }

                    // Closes run before opens and each is awaited, so a listener has stopped
                    // before the loop moves to the next name.
                    foreach (var pipeToClose in pipesToClose)
                    {
                        await ClosePipeAsync(pipeToClose).ConfigureAwait(false);
                    }

                    foreach (var pipeToOpen in pipesToOpen)
                    {
                        OpenPipe(pipeToOpen);
                    }

                    Log.Debug("Application instance server successfully refreshed");
                }
            }
            catch (Exception ex)
            {
                // A failing close or open ends this refresh early; names not yet handled stay as
                // they were until the next update.
                Log.Error(ex, "Failed to refresh application instance server");
            }
        }

        private async Task ClosePipeAsync(string pipeName)
        {
            Argument.IsNotNullOrWhitespace(() => pipeName);

            Log.Debug($"Closing pipe '{pipeName}'");

            try
            {
                PipeInfo pipeInfo;
                lock (_lockObject)
                {
                    // A missing entry means the pipe was already removed, so a repeated close just
                    // returns.
                    if (!_pipes.TryGetValue(pipeName, out pipeInfo))
                    {
                        Log.Debug($"Pipe '{pipeName}' is already closed, skipping...");
                        return;
                    }
                }

                await UnlockAwaitedPipeAsync(pipeInfo).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed too close pipe '{pipeName}'");
                throw;
            }
        }

        private async Task UnlockAwaitedPipeAsync(PipeInfo pipeInfo)
        {
            Argument.IsNotNull(() => pipeInfo);

            var pipeName = pipeInfo.Name;
            var isConnected = true;

            // Attempt to cancel listening namedpipe
            pipeInfo.IsActive = false;

            // The listener thread blocks in WaitForConnection and only rechecks IsActive after a
            // client connects, so this short connection wakes it; the loop then ignores the
            // connection and exits. The timeout is 10 milliseconds, so if no listener is waiting
            // the connect throws.
            try
            {
                using (var namedPipeClientStream = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
                {
                    // Connect with a small timeout
                    await namedPipeClientStream.ConnectAsync(10);
                }
            }
            catch
            {
                // Without a wake-up connection the wait on the completion source below is skipped,
                // since the listener was not reached to signal it.
                isConnected = false;
            }

            try
            {
                if (isConnected)
                {
                    // Completes with a result when the listener loop exits normally, or with the
                    // exception set by a fatal listener error, which is logged here instead of
                    // propagating.
                    await pipeInfo.ClosingCompletionSource.Task.ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Unexpected error in awaited pipe '{pipeName}'");
            }

            lock (_lockObject)
            {
                // Removed last, so a refresh can't reopen this name while its old listener is
                // still shutting down.
                _pipes.Remove(pipeInfo.Name);
            }
        }
        #endregion

        #region Methods
        private void OpenPipe(string pipeName)
        {
            Argument.IsNotNullOrWhitespace(() => pipeName);

            Log.Debug("Opening pipe '{0}'", pipeName);

            try
            {
                PipeInfo pipeInfo;

                lock (_lockObject)
                {
                    // The check and the add happen under one lock, so two callers can't both start
                    // a listener for the same name.
                    if (_pipes.ContainsKey(pipeName))
                    {
                        Log.Debug("Pipe '{0}' is already opened, skipping...", pipeName);
                        return;
                    }

                    pipeInfo = new PipeInfo(pipeName);
                    _pipes.Add(pipeName, pipeInfo);
                }

                var thread = new Thread(() =>
                {
                    try
                    {
                        ListenToActivationCommand(pipeInfo);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions leaving the listener are logged and dropped here, because an
                        // unhandled exception on a plain thread ends the process.
                        Log.Error(ex, "Failed to perform listening to activation command");
                        Log.Debug(ex, "Swallowing exception in order to prevent crashing");
                    }
                });

                // A background thread, so a listener blocked in WaitForConnection doesn't keep the
                // process alive at exit; the thread takes the pipe's name.
                thread.IsBackground = true;
                thread.Name = pipeName;
                thread.Start();
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"Failed to open pipe '{pipeName}'");
                throw;
            }
        }

        private void ListenToActivationCommand(PipeInfo pipeInfo)
        {
            Argument.IsNotNull(() => pipeInfo);

            var pipeName = pipeInfo.Name;

            // Pipe server loop
            while (pipeInfo.IsActive)
            {
                try
                {
                    // Input-only server allowing up to five instances of this name; a new stream
                    // is created for every connection, so each command arrives on a fresh
                    // instance.
                    using (var stream = new NamedPipeServerStream(pipeName, PipeDirection.In,
                        5, PipeTransmissionMode.Byte))
                    {
                        // Since the pipe will be blocking, we don't care about cancellation token here.
                        // Open connection and wait for command
                        Log.Debug($"Created pipe '{pipeName}'. Waiting for connection");
                        // Blocks with no timeout until a client connects, either a later launch
                        // sending a command or the wake-up connection from UnlockAwaitedPipeAsync.
                        stream.WaitForConnection();
                        Log.Debug($"Detected connection with pipe '{pipeName}'");

                        // After a close request IsActive is false, so the wake-up connection is
                        // accepted but nothing is read from it.
                        if (pipeInfo.IsActive)
                        {
                            // Read stream and execute command
                            ReadStreamAndExecuteCommand(stream);
                        }
                        else
                        {
                            Log.Debug($"Pipe '{pipeName}' is canceled or not connected, will not handle command");
                        }
                    }

                    Log.Debug($"Closed pipe '{pipeName}'");
                }
                catch (TimeoutException) { }
                catch (IOException ioException)
                {
                    // IO errors, such as a client breaking the pipe, are only logged, and the loop
                    // creates a new server stream.
                    Log.Warning(ioException, $"An exception occurred while reading named pipe '{pipeName}'");
                }
                catch (Exception ex)
                {
                    Log.Error(ex, $"An exception occurred while reading named pipe '{pipeName}': {ex.Message}");
                    Log.Debug($"Terminate pipe listening loop for pipe '{pipeInfo}'");

                    // Any other error ends the loop for good: the completion source faults so a
                    // pending close sees the error, and IsActive is cleared. The entry remains in
                    // _pipes until ClosePipeAsync removes it, so later refreshes count the name as
                    // open.
                    pipeInfo.ClosingCompletionSource.TrySetException(new BrirerenException($"An exception occurred while reading named pipe '{pipeName}': {ex.Message}"));
                    
                    pipeInfo.IsActive = false;

                    // Fatal exception, exit
                    return;
                }
            }

            Log.Debug("Exit pipe listening loop for pipe '{0}'", pipeName);

            // Signals a waiting UnlockAwaitedPipeAsync that this thread has left the loop.
            pipeInfo.ClosingCompletionSource.TrySetResult(null);
        }

        private void ReadStreamAndExecuteCommand(Stream stream)
        {
            Argument.IsNotNull(() => stream);

            if (stream is null)
            {
                return;
            }

            try
            {
                Log.Debug("Reading stream");

                // When the client closes the pipe, there may still be unread bytes in the buffer
                // so we'll re-read the stream directly to the end of the stream.
                using (var reader = new StreamReader(stream))
                {
                    // ReadToEnd returns only once the client closes its end, so a command is all
                    // the text a client wrote before disconnecting; disposing the reader also
                    // disposes the pipe stream.
                    var command = reader.ReadToEnd();
                    Log.Debug("Received application instance command '{0}'", command);

                    // Execute the command
                    Log.Debug($"Executing command '{command}'");
                    // The returned task is not awaited, so the listener goes back to waiting
                    // without waiting for the command to finish.
                    _applicationInstanceCommandService.ExecuteCommandAsync(command);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to read stream or execute command");
                throw;
            }
        }
        #endregion

        #region Classes
        /// <summary>
        /// Per-pipe state shared between the listener thread and the closing code: IsActive starts
        /// true and is cleared to stop the loop, and ClosingCompletionSource completes when the
        /// loop ends.
        /// </summary>
        private class PipeInfo
        {
            public PipeInfo(string name)
            {
                Name = name;
                IsActive = true;
                ClosingCompletionSource = new TaskCompletionSource<object>();
            }


            public string Name { get; }
            public bool IsActive { get; set; }

            public TaskCompletionSource<object> ClosingCompletionSource { get; }
        }
        #endregion
    }
}
