// Stand-in for the maker's service proxy library and DSM interop: calls run directly against the
// DSM back-end stand-in, on the caller's thread.
using System;
using ISFS.Client.DSM.Business.Contracts.Processes;
using ISFS.Service.Proxy;

namespace ISFS.Service.Proxy
{
    /// <summary>
    /// A proxy that calls a back-end service.
    /// </summary>
    public interface IProxy<T>
    {
        /// <summary>
        /// Runs the call against the service and returns its result.
        /// </summary>
        TResult Call<TResult>(Func<T, TResult> call);

        /// <summary>
        /// Runs the call against the service, then the completion callback.
        /// </summary>
        void BeginCall(Action<T> call, Action completed);
    }

    /// <summary>
    /// A proxy over a service instance.
    /// </summary>
    public class ServiceProxy<T> : IProxy<T>
    {
        private readonly T _service;

        /// <summary>
        /// Construct a proxy over the service.
        /// </summary>
        public ServiceProxy(T service)
        {
            _service = service;
        }

        /// <inheritdoc />
        public TResult Call<TResult>(Func<T, TResult> call)
        {
            return call(_service);
        }

        /// <inheritdoc />
        public void BeginCall(Action<T> call, Action completed)
        {
            call(_service);
            completed();
        }
    }
}

namespace DSMInterop
{
    /// <summary>
    /// The program's connection to the DSM back-end.
    /// </summary>
    public class Proxy
    {
        /// <summary>
        /// Returns the current connection, ready without set-up.
        /// </summary>
        public static Proxy Current { get; } = new Proxy();

        /// <summary>
        /// Returns the factory that creates service proxies.
        /// </summary>
        public ProxyFactory Factory { get; } = new ProxyFactory();
    }

    /// <summary>
    /// Creates proxies over the back-end's services.
    /// </summary>
    public class ProxyFactory
    {
        /// <summary>
        /// Returns a proxy over the back-end service of type T.
        /// </summary>
        public IProxy<T> CreateProxy<T>()
        {
            return new ServiceProxy<T>((T)(object)new AssignmentStore());
        }
    }
}
