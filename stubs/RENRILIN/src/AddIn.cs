// Stand-in for the RENRILIN terminal's framework, namespaces BRITEZA.RENRILIN.AddIn, .AddIn.WinForms,
// .MVC.EventBroker and .IoC: the add-in attributes, the container and the event data, with only the members
// the add-ins call. The attributes only mark; AddInContainer is the host's container (keys go nowhere here).
using System;

namespace BRITEZA.RENRILIN.AddIn
{
    public class AddInPartAttribute : Attribute
    {
        public AddInPartAttribute(string name, string category, string vendor, string version, string description)
        {
        }
    }

    public class AddInParameterAttribute : Attribute
    {
    }

    public interface IAddInContainer
    {
        void AnswerKey(int keyValue);
    }

    public class AddInContainer : IAddInContainer
    {
        public void AnswerKey(int keyValue)
        {
        }
    }

    public class DataEventArgs<T> : EventArgs
    {
        private T data;

        public DataEventArgs(T data)
        {
            this.data = data;
        }

        public T Data
        {
            get { return data; }
        }
    }
}

namespace BRITEZA.RENRILIN.AddIn.WinForms
{
    public class LinkageEventPublicationAttribute : Attribute
    {
        public LinkageEventPublicationAttribute(string name)
        {
        }
    }

    public class LinkageEventSubscriptionAttribute : Attribute
    {
        public LinkageEventSubscriptionAttribute(string name)
        {
        }
    }
}

namespace BRITEZA.RENRILIN.MVC.EventBroker
{
    public class EventSubscriptionAttribute : Attribute
    {
        public EventSubscriptionAttribute(string topic)
        {
        }
    }
}

namespace BRITEZA.RENRILIN.IoC
{
    public class DependencyAttribute : Attribute
    {
    }
}
