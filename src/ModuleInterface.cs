// Interface to be implemented by each module

public interface ModuleInterface
{
	// function to init module
	void init(Loader loader);

	// function to check if module is successfull
	bool isSuccessful();

	// function to check if module is in error
	bool isInError();

	// function to return next scene in case of error
	string getNextSceneWhenInError();
}
